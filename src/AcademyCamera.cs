/*
 * Eases the camera toward a point behind a followed transform each frame, and does nothing while
 * no target is set.
 */
using UnityEngine;

public class AcademyCamera : MonoBehaviour {
    public float distance = 25;
    public float damping = 5;
    
    Transform _target;

    void Start() {

    }

    void Update() {
        if(_target!=null) {
            // Keeps the camera's current height and sits distance units back along -Z from the
            // target, then closes a damping*deltaTime fraction of the gap.
            var followPos = _target.position + Vector3.up * transform.position.y + -(Vector3.forward * distance);
            transform.position = Vector3.Lerp(transform.position, followPos, damping * Time.deltaTime);
        }
    }

    public void Follow(Transform target=null) {
        _target = target;
    }
}
