/*
 * On Awake, which ExecuteInEditMode also runs in the editor, reads the main camera's projection
 * matrix into a local variable; Camera.main is null when no camera is tagged MainCamera.
 */
using UnityEngine;

/// <summary>
/// source http://answers.unity3d.com/questions/662423/how-to-write-your-own-lookat-method-matrix4x4-with.html
/// source http://en.wikipedia.org/wiki/Transformation_matrix
/// </summary>
[ExecuteInEditMode]
public class TestCameraProjection : MonoBehaviour
{
    public float left = -0.2f;
    public float right = 0.2f;
    public float top = 0.2f;
    public float bottom = -0.2f;

    void Awake()
    {
        Camera cam = Camera.main;

        Matrix4x4 perspective = cam.projectionMatrix;
    }
}
