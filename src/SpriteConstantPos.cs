/*
 * Keeps a sprite facing the camera and offset from its parent by (x, z), rotated with the camera's
 * yaw, so the offset looks the same on screen.
 */
using UnityEngine;

public class SpriteConstantPos : MonoBehaviour
{
    public float x;
    private Transform _cameraTransform;
    public float z = -0.04f;

    private void Start()
    {
        _cameraTransform = Camera.main.transform;
    }

    /// <summary>
    /// LateUpdate runs after movement, so the sprite tracks the parent's final position each frame.
    /// </summary>
    void LateUpdate()
    {
        Adjust();
    }

    private void Adjust()
    {
        Vector3 cameraDir = _cameraTransform.forward;
        transform.rotation = Quaternion.LookRotation(cameraDir);

        float camRad = _cameraTransform.rotation.eulerAngles.y * Mathf.Deg2Rad;
        var cameraCos = Mathf.Cos(camRad);
        var cameraSin = Mathf.Sin(camRad);

        transform.position = transform.parent.position +
             new Vector3(x * cameraCos + z * cameraSin, 0,
             -x * cameraSin + z * cameraCos);
    }
}
