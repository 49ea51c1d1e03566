/*
 * Writes fixed skew terms into the camera's projection matrix once in Awake. The horizontal entry
 * of the z column stays 0 and the vertical entry becomes 1.2.
 */
using UnityEngine;

public class ObliqueCamera : MonoBehaviour
{
    float horizObl = 0.0f;
    float vertObl = 1.2f;

    Camera cam;
    // Use this for initialization
    void Awake()
    {
        cam = GetComponent<Camera>();
        var m = cam.projectionMatrix;
        m[0, 2] = horizObl;
        m[1, 2] = vertObl;
        cam.projectionMatrix = m;
    }

}
