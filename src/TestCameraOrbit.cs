/*
 * Each frame, aims this object with Euler angles camRotX and camRotY and places it camDistance
 * from thing, on the offset -Z rotated by the same angles, so it orbits thing and faces it.
 */
using UnityEngine;

public class TestCameraOrbit : MonoBehaviour
{
    public float camRotY;
    public float camRotX = 53;
    public float camDistance = 10;
    public Vector3 target = Vector3.zero;
    public GameObject thing;

    void Update()
    {

        transform.rotation = Quaternion.Euler(camRotX, camRotY, 0);

        transform.position = RotatePointAroundPivot(thing.transform.position + new Vector3(0, 0, -camDistance), thing.transform.position, new Vector3(camRotX, camRotY, 0));
    }



    Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {

        Vector3 newPos = point - pivot;

        newPos = Quaternion.Euler(angles) * newPos;
        point = newPos + pivot;
        return point;
    }
}
