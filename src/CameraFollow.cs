using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public Transform target;
	public float smoothing = 5f;
    Vector3 offset;

    // Use this for initialization
    void Start()
    {
		// The offset is taken once at start, so the scene placement relative to the target sets
		// the framing.
		offset = transform.position - target.position;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
		Vector3 targetCamPos = target.position + offset;
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so each step closes smoothing
        // times that step of the gap.
        transform.position = Vector3.Lerp(transform.position, targetCamPos, smoothing * Time.deltaTime);
    }
}
