/*
 * Turns the object each frame to face along the main camera's forward direction.
 */
using UnityEngine;

public class Billboard : MonoBehaviour
{
    void Update() {
        var lookAt = Camera.main.transform.forward;
        transform.rotation = Quaternion.LookRotation(lookAt);
    }
}
