/*
 * Holds the camera at a set pitch and yaw around a target, easing position and rotation toward
 * that pose each frame. Start snaps straight to the pose, and target must be assigned before it
 * runs. Update rebuilds the pose from the public fields, so changing them while running takes
 * effect. In follow-behind mode the offset is a point camDistance back, rotated by camRotX and
 * camRotY, plus camOffset more along the yaw's backward direction. Update also publishes
 * CameraAngleY for sprite facing logic.
 */
using UnityEngine;

//Normal camera
public class CameraSmoothFollow : MonoBehaviour
{
	public Transform target;

	/// <summary>
	/// Used only when followBehind is false.
	/// </summary>
	public float distance = 3.0f;
	public float height = 3.0f;
	public float damping = 5.0f;
	public bool smoothRotation = true;
	public bool followBehind = true;
	public float rotationDamping = 10.0f;
	/// <summary>
	/// Yaw in degrees; used for the orbit offset, the rotation and CameraAngleY.
	/// </summary>
	public float camRotY = 0;
    /// <summary>
    /// Equals 360 minus camRotY wrapped into [0,360). For example, camRotY 45 gives 315 and camRotY
    /// -30 gives 30. AnimationDirection adds this value to a character's yaw.
    /// </summary>
    public float CameraAngleY { get; private set; }
    private Vector3 _cameraPos;

    public float camRotX = 53.0f;
    public float camDistance = 10.0f;
    public float camOffset = 10.0f;

    // Use this for initialization
    void Awake()
    {
        // set transparency support
        GetComponent<Camera>().transparencySortMode = TransparencySortMode.Orthographic;

    }

    // Use this for initialization
    void Start()
    {
        // set camera position and pitch
        _cameraPos = new Vector3(0, 0, -camDistance);
        // Rotating (0,0,-camDistance) by the pitch places the camera above and behind the target.
        // With camRotX 53 and camDistance 10 it gives about (0, 8, -6).
        _cameraPos = RotatePointAroundPivot(_cameraPos, Vector3.zero, new Vector3(camRotX, camRotY, 0));

        // The extra term moves camOffset units back along the yaw's horizontal direction; with
        // camRotY 0 that is (0, 0, -camOffset).
        transform.position = target.position + _cameraPos +
                     new Vector3((-Mathf.Sin(camRotY * Mathf.Deg2Rad)) * camOffset, 0.0f, (-Mathf.Cos(camRotY * Mathf.Deg2Rad)) * camOffset);
        transform.rotation = Quaternion.Euler(camRotX, camRotY, 0.0f);
    }

    // Update is called once per frame
    void Update()
    {
		Vector3 newPos;

		if (followBehind)
		{
            _cameraPos = new Vector3(0, 0, -camDistance);
            _cameraPos = RotatePointAroundPivot(_cameraPos, Vector3.zero, new Vector3(camRotX, camRotY, 0));

            newPos = target.position + _cameraPos +
                     new Vector3((-Mathf.Sin(camRotY * Mathf.Deg2Rad)) * camOffset, 0.0f, (-Mathf.Cos(camRotY * Mathf.Deg2Rad)) * camOffset);
        } else
		{
			// This mode ignores the angles and puts the camera height above the target and
			// distance ahead of it along +Z.
			newPos = target.position + Vector3.up * height + Vector3.forward * distance;
		}

		//Smoothly follow
		transform.position = Vector3.Lerp(transform.position, newPos, Time.deltaTime * damping);


        Quaternion newRot = Quaternion.Euler(camRotX, camRotY, 0.0f);
        // Slerp by deltaTime*rotationDamping eases toward the set rotation; otherwise the rotation
        // snaps.
        if (smoothRotation) {
            transform.rotation = Quaternion.Slerp(transform.rotation, newRot, Time.deltaTime * rotationDamping);
        } else {
            transform.rotation = newRot;
        }
        // Calculate and store camera angle for use by other objects
        CameraAngleY = 360f - (camRotY - (360 * Mathf.Floor(camRotY / 360)));
    }

    // Rotate point 
    Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        // Rotates the offset from the pivot by the Euler angles in degrees, then adds the pivot
        // back.
        Vector3 dir = point - pivot;
        dir = Quaternion.Euler(angles) * dir;
        point = dir + pivot;
        return point;
    }
}
