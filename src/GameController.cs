/*
 * Space flips the static inputMode between 1 and 0, readable by any class.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
    public static int inputMode = 1;

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            inputMode = (inputMode + 1) % 2;
        }
    }
}
