/*
 * Limits a camera to a sub-rectangle of the screen, in viewport units, while keeping the
 * full-screen projection, so the view is cropped rather than squeezed. SetScissorRect clamps the
 * rect into [0,1], captures the full-screen projection, sets the rect as the viewport, then
 * cancels the scale and shift the smaller viewport adds. OnPreRender applies scissorRect again
 * before each render.
 */
using UnityEngine;

public class Scissor : MonoBehaviour
{
    public Rect scissorRect = new Rect(0, 0, 1, 1);
    public static void SetScissorRect(Camera cam, Rect r)
    {
        // Trims the part below zero; for example, x -0.2 with width 0.5 becomes x 0 with width
        // 0.3.
        if (r.x < 0) { r.width += r.x; r.x = 0; }
        if (r.y < 0) { r.height += r.y; r.y = 0; }

        // Trims the far edge; for example, x 0.8 with width 0.5 becomes width 0.2.
        r.width = Mathf.Min(1 - r.x, r.width);
        r.height = Mathf.Min(1 - r.y, r.height);

        // Resets to the full viewport first, so the captured projection is the full-screen one and
        // not one left from an earlier call.
        cam.rect = new Rect(0, 0, 1, 1);
        cam.ResetProjectionMatrix();

        var p = cam.projectionMatrix;
        cam.rect = r;

        // WorldToViewportMatrix to CameraSpaceMatrix
        Matrix4x4 t = Matrix4x4.TRS(new Vector3(r.x, r.y, 0),
                                    Quaternion.identity,
                                    new Vector3(r.width, r.height, 1));

        Matrix4x4 invt = Matrix4x4.TRS(new Vector3(1.0f / r.width - 1.0f, 1.0f / r.height - 1.0f, 0),
                                       Quaternion.identity,
                                       new Vector3(1.0f / r.width, 1.0f / r.height, 1));

        // Camera.projectionMatrix to CameraSpaceMatrix
        Matrix4x4 tp = Matrix4x4.TRS(new Vector3(-r.x * 2 / r.width, -r.y * 2 / r.height, 0),
                                     Quaternion.identity,
                                     Vector3.one);

        // Scales clip space by 1/width and 1/height and shifts it so the chosen part of the
        // full-screen image fills the viewport. For example, with x 0.5 and width 0.5, x becomes
        // 2x + 1 - 2 = 2x - 1, which maps full-screen NDC [0,1] onto [-1,1].
        cam.projectionMatrix = tp * invt * p;
    }
    void OnPreRender()
    {
        SetScissorRect(GetComponent<Camera>(), scissorRect);
    }
}
