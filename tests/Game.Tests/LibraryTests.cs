/*
 * Exercises the tween library and the state-machine and singleton helpers by loading a scene
 * through Play and advancing game time with wait commands. Each test builds tweens or components,
 * waits part of or past their duration, then checks the values they wrote and whether finish
 * callbacks ran. The tween pool is static and was sized to sixteen before any test ran, so the
 * pool test expects that size and disposes everything it fills.
 */
using System.Collections.Generic;
using Talsaren;
using Talsaren.State;
using UnityEngine;
using Xunit;
using Z.Tools.ZTween;

public class ZTweenTests
{
    readonly Play play = new Play("academy");
    readonly GameObject thing = new GameObject("Thing");
    /// <summary>
    /// Set only by the callback that Finish attaches, so it shows whether a tween reached its end.
    /// </summary>
    bool finished;

    void Finish(ZTween tween) { tween.SetOnFinish(() => finished = true); }

    [Fact]
    public void AudioVolumeFadesAndFinishes()
    {
        var audio = thing.AddComponent<AudioSource>();
        // Fades from 1 to 0 over 0.5 s, so after 0.25 s the volume is near 0.5. The range allows
        // for frame steps.
        Finish(ZTweenManager.AudioVolume(audio, 1, 0, 0.5f));
        play.Do("wait 0.25");
        Assert.InRange(audio.volume, 0.45f, 0.55f);
        Assert.False(finished);
        // The total of 0.55 s passes the 0.5 s duration, so the volume lands exactly on 0 and the
        // callback has run.
        play.Do("wait 0.3");
        Assert.Equal(0, audio.volume);
        Assert.True(finished);
    }

    [Fact]
    public void PositionTweensMoveThroughTheirValues()
    {
        var child = new GameObject("Child").transform;
        child.SetParent(thing.transform);
        thing.transform.position = new Vector3(10, 0, 0);
        // The object starts at x = 10 but the path starts at zero. Both legs are 4 long, so at
        // half the time it sits on the middle point.
        Finish(ZTweenManager.MovePositionInPaths(thing.transform, new[] { Vector3.zero, new Vector3(0, 0, 4), new Vector3(4, 0, 4) }, 1));
        // The local target (0, 2, 0) under a parent that ends at (4, 0, 4) gives the world
        // position (4, 2, 4) checked below.
        ZTweenManager.MoveLocalPositionTo(child, new Vector3(0, 2, 0), 1);
        play.Do("wait 0.5");
        Assert.Equal(new Vector3(0, 0, 4), thing.transform.position);
        play.Do("wait 0.6");
        Assert.Equal(new Vector3(4, 0, 4), thing.transform.position);
        Assert.Equal(new Vector3(4, 2, 4), child.position);
        Assert.True(finished);
    }

    [Fact]
    public void RotationTweensTurnToTheirAngles()
    {
        var other = new GameObject("Other").transform;
        ZTweenManager.RotateEulerAngles(thing.transform, Vector3.zero, new Vector3(0, 90, 0), 0.5f);
        Finish(ZTweenManager.RotateQuaternion(other, Quaternion.identity, Quaternion.Euler(30, 60, 0), 0.5f));
        play.Do("wait 0.6");
        Assert.Equal(new Vector3(0, 90, 0), thing.transform.eulerAngles);
        // Euler angles read back from a quaternion carry float error, so this uses a distance
        // tolerance and not exact equality.
        Assert.True(Vector3.Distance(new Vector3(30, 60, 0), other.eulerAngles) < 0.01f);
        Assert.True(finished);
    }

    [Fact]
    public void ScaleAndSpriteTweensApply()
    {
        var sprite = thing.AddComponent<SpriteRenderer>();
        ZTweenManager.ScaleLocalScaleTo(thing.transform, new Vector3(2, 2, 2), 0.5f);
        ZTweenManager.SpriteRendererColorCrossFade(sprite, Color.white, Color.red, 0.5f);
        Finish(ZTweenManager.SpriteRendererAlphaCrossFadeTo(sprite, 0, 0.5f));
        play.Do("wait 0.6");
        Assert.Equal(new Vector3(2, 2, 2), thing.transform.localScale);
        // Red with zero alpha holds only if the colour fade and the alpha fade on one renderer
        // each keep the other's channels.
        Assert.Equal(new Color(1, 0, 0, 0), sprite.color);
        Assert.True(finished);
    }

    [Fact]
    public void ValueTweenRunsItsTimeAndFinishesOnce()
    {
        var count = 0;
        ZTweenManager.ValuesFromTo(new[] { 0f, 1f, 0f }, 0.5f).SetOnFinish(() => count++);
        play.Do("wait 0.4");
        Assert.Equal(0, count);
        // After 0.9 s the 0.5 s tween is well past its end, and a count of 1 shows the callback
        // fired once.
        play.Do("wait 0.5");
        Assert.Equal(1, count);
    }

    [Fact]
    public void PoolSizeIsSetBeforeTheFirstTweenAndSlotsAreReused()
    {
        // A tween is started before Initialize(100), and sixteen slots are then expected. The
        // earlier size therefore holds.
        ZTweenManager.ValueFromTo(0, 1, 0.2f);
        ZTweenManager.DisposeAll();
        ZTweenManager.Initialize(100);
        var tweens = new List<ZTween>();
        for (var i = 0; i < 16; i++) tweens.Add(ZTweenManager.ValueFromTo(0, 1, 0.2f));
        Assert.DoesNotContain(null, tweens);
        // The seventeenth request gets no tween, and an error is printed.
        Assert.Null(ZTweenManager.ValueFromTo(0, 1, 0.2f));
        Assert.Contains("error: All ZTween are active!", play.Do());
        play.Do("wait 0.3");
        // Once the 0.2 s tweens have finished, new requests return the same tween objects from the
        // pool.
        for (var i = 0; i < 16; i++) Assert.Contains(ZTweenManager.ValueFromTo(0, 1, 0.2f), tweens);
        ZTweenManager.DisposeAll();
    }

    [Fact]
    public void PauseResumeAndDisposeAll()
    {
        Finish(ZTweenManager.MovePosition(thing.transform, Vector3.zero, new Vector3(1, 0, 0), 1));
        play.Do("wait 0.5");
        ZTweenManager.PauseAll();
        play.Do("wait 1");
        Assert.InRange(thing.transform.position.x, 0.49f, 0.51f);
        ZTweenManager.ResumeAll();
        play.Do("wait 0.25");
        ZTweenManager.DisposeAll();
        play.Do("wait 1");
        // 0.5 s before the pause plus 0.25 s after it gives x ≈ 0.75. DisposeAll stops the move
        // there without running the finish callback.
        Assert.InRange(thing.transform.position.x, 0.74f, 0.76f);
        Assert.False(finished);
    }
}

public class StateMachineTests
{
    public class Driver : MonoBehaviour
    {
        public SimpleStateMachine machine;
        /// <summary>
        /// Update runs the current state and LateUpdate applies a requested state change, so the
        /// log records enters and leaves after the frame's update.
        /// </summary>
        void Update() { machine.UpdateState(); }
        void LateUpdate() { machine.LateUpdateState(); }
    }

    public class Keeper : SingletonPersistent<Keeper> { }

    readonly Play play = new Play("academy");

    [Fact]
    public void LeavesThenEntersOnLateUpdateAndUpdatesEachFrame()
    {
        var log = new List<string>();
        var go = new GameObject("Machine");
        var machine = go.AddComponent<SimpleStateMachine>();
        machine.AddState(1, () => log.Add("update 1"), () => log.Add("enter 1"), () => log.Add("leave 1"));
        machine.AddState(2, () => log.Add("update 2"), () => log.Add("enter 2"));
        Assert.False(machine.AddState(1, () => log.Add("other")));
        Assert.Contains("warning: State already registered.", play.Do());
        machine.NextStateId = 1;
        go.AddComponent<Driver>().machine = machine;
        // At about 0.0167 s a frame, this spans three frames. The first has no state until its
        // LateUpdate enters 1, and the next two update it.
        play.Do("wait 0.05");
        machine.NextStateId = 2;
        // This frame still updates state 1, and its LateUpdate then leaves 1 and enters 2.
        play.Do("wait 0.0167");
        Assert.Equal(new[] { "enter 1", "update 1", "update 1", "update 1", "leave 1", "enter 2" }, log);
        Assert.True(machine.IsCurrentState(2));
        Assert.Equal(1, machine.PrevStateId);
        machine.CleanUp();
        // After CleanUp the machine can no longer register states.
        Assert.Throws<System.NullReferenceException>(() => machine.AddState(3));
    }

    [Fact]
    public void SingletonFindsOrCreatesItsInstance()
    {
        var created = GuiBattleController.Instance;
        Assert.Equal("GuiBattleController", created.name);
        Assert.Same(created, GuiBattleController.Instance);
        new Play("battle");
        // In the battle scene Instance returns the object already in the scene instead of creating
        // one.
        Assert.Equal("Battle GUI", GuiBattleController.Instance.name);
    }

    [Fact]
    public void SingletonPersistentKeepsTheFirst()
    {
        var first = new GameObject("First", typeof(Keeper)).GetComponent<Keeper>();
        new GameObject("Second", typeof(Keeper));
        play.Do("wait 0.02");
        // One frame later the duplicate Keeper's object is gone.
        Assert.Null(Play.Find("Second"));
        new Play("academy");
        Assert.Same(first, Keeper.Instance);
        // Unity's bool conversion checks that the first Keeper survived the scene load.
        Assert.True(first);
    }
}
