// The tools scene, as the editor's scene file holds it: a main camera, cameras with the camera
// scripts round a cube that a ZTween moves, a billboard sign and an animated walker.
using UnityEngine;
using Z.Tools.ZTween;

public partial class Host
{
    static void BuildTools()
    {
        var main = Camera("Main Camera", 0, 5, -10, 26.57f);
        main.tag = "MainCamera";
        Add<TestCameraProjection>(main);

        var cube = Make("Cube");
        Set(Add<SphereCollider>(cube), "radius", 0.5f);

        Add<ObliqueCamera>(Camera("Oblique Camera", 0, 5, -10, 26.57f));
        Add<Scissor>(Camera("Scissor Camera", 0, 5, -10, 26.57f)).scissorRect = new Rect(-0.2f, 0.1f, 0.5f, 1.2f);
        Add<CameraFollow>(Camera("Follow Camera", 0, 6, -8, 26.57f)).target = cube.transform;
        var orbit = Add<TestCameraOrbit>(Camera("Orbit Camera", 0, 0, 0, 26.57f));
        orbit.camRotY = 30;
        orbit.thing = cube;

        var sign = Make("Sign", null, 3, 0, 2);
        Add<SpriteRenderer>(sign).sprite = new Sprite("sign", 32, 32);
        Add<Billboard>(sign);

        var walker = Make("Walker", null, -3, 0, 2);
        var body = Make("Body", walker.transform);
        Add<SpriteRenderer>(body).sprite = new Sprite("walker", 32, 48);
        Add<Animator>(body).runtimeAnimatorController = Controller(State("Idle Down", 0.5f), State("Walk Down", 0.4f, "IsMove"));
        Add<AnimDebugLog>(walker);

        // The cube's round trip, as the scene's tween asset plays it.
        ZTweenManager.MovePositionInPaths(cube.transform, new[] { Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 0, 4), new Vector3(0, 0, 4), Vector3.zero }, 8);
    }
}
