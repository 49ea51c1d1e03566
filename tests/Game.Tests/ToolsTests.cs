/*
 * Checks the tool components in the tools scene after running its first 0.05 s, whose printed
 * output is kept for error checks. The camera tests compare projection matrices with the main
 * camera's and with the offsets a screen sub-rect implies, and the tracking tests advance time and
 * measure where cameras end up.
 */
using UnityEngine;
using Xunit;

public class ToolsTests
{
    readonly Play play = new Play("tools");
    readonly string started;

    public ToolsTests() { started = play.Do("wait 0.05"); }

    static Camera Cam(string name) { return Play.Find(name).GetComponent<Camera>(); }
    static Vector3 Position(string name) { return Play.Find(name).transform.position; }

    [Fact]
    public void ObliqueCameraSkewsItsProjection()
    {
        var m = Cam("Oblique Camera").projectionMatrix;
        Assert.Equal(0, m[0, 2]);
        Assert.Equal(1.2f, m[1, 2]);
        Assert.Equal(Cam("Main Camera").projectionMatrix[1, 1], m[1, 1]);
        Assert.DoesNotContain("error", started);
    }

    [Fact]
    public void ScissorClipsItsRectToTheScreenAndOffsetsTheProjection()
    {
        var cam = Cam("Scissor Camera");
        // Rects are compared as strings, which rounds away float noise.
        Assert.Equal(new Rect(0, 0.1f, 0.3f, 0.9f).ToString(), cam.rect.ToString());
        var full = Cam("Main Camera").projectionMatrix;
        Assert.Equal(full[0, 0] / 0.3f, cam.projectionMatrix[0, 0], 3);
        // The horizontal offset is (2x + w − 1) / w. With x = 0 and w = 0.3 that gives about
        // −2.33.
        Assert.Equal((0.3f - 1) / 0.3f, cam.projectionMatrix[0, 2], 3);
        // With y = 0.1 and h = 0.9 this gives (0.2 + 0.9 − 1) / 0.9 ≈ 0.111.
        Assert.Equal((0.2f + 0.9f - 1) / 0.9f, cam.projectionMatrix[1, 2], 3);
    }

    [Fact]
    public void ScissorClipsEachEdge()
    {
        var cam = Cam("Scissor Camera");
        // Each case pushes one edge past 0 or 1. For example, x = −0.2 with width 0.5 is cut to x
        // = 0 with width 0.3.
        foreach (var (asked, clipped) in new[] {
            (new Rect(-0.2f, 0, 0.5f, 1), new Rect(0, 0, 0.3f, 1)),
            (new Rect(0, -0.3f, 1, 0.5f), new Rect(0, 0, 1, 0.2f)),
            (new Rect(0.8f, 0, 0.5f, 1), new Rect(0.8f, 0, 0.2f, 1)),
            (new Rect(0, 0.6f, 1, 0.6f), new Rect(0, 0.6f, 1, 0.4f)) })
        {
            Scissor.SetScissorRect(cam, asked);
            Assert.Equal(clipped.ToString(), cam.rect.ToString());
            Assert.Equal((2 * clipped.x + clipped.width - 1) / clipped.width, cam.projectionMatrix[0, 2], 3);
            Assert.Equal((2 * clipped.y + clipped.height - 1) / clipped.height, cam.projectionMatrix[1, 2], 3);
        }
    }

    [Fact]
    public void FollowAndOrbitCamerasTrackTheMovingCube()
    {
        play.Do("wait 2");
        var lag = Vector3.Distance(Position("Follow Camera"), Position("Cube") + new Vector3(0, 6, -8));
        // Two seconds in, the follow camera trails the cube plus offset (0, 6, −8), neither
        // exactly on that point nor far from it.
        Assert.InRange(lag, 0.01f, 1);
        var pivot = Position("Cube");
        Assert.True(Vector3.Distance(pivot + Quaternion.Euler(53, 30, 0) * new Vector3(0, 0, -10), Position("Orbit Camera")) < 0.05f);
        play.Do("wait 8");
        // The expected point is the offset alone, so the cube has returned to the origin and the
        // follow camera has caught up.
        Assert.True(Vector3.Distance(Position("Follow Camera"), new Vector3(0, 6, -8)) < 0.01f);
        // The sign faces the same way as the main camera.
        Assert.True(Vector3.Distance(Play.Find("Sign").transform.forward, Play.Find("Main Camera").transform.forward) < 1e-3f);
    }

    [Fact]
    public void AnimDebugLogLogsStateFrameCountAndNormalizedTime()
    {
        // 0.05 s of play prints three log lines. The first and third carry state name, frame count
        // and normalized time.
        var lines = play.Do("wait 0.05").Trim().Split('\n');
        Assert.Equal(3, lines.Length);
        Assert.Matches(@"\] == idle down 3 0\.1\d*$", lines[0]);
        Assert.Matches(@"\] == idle down 5 0\.1666\d*$", lines[2]);
    }
}
