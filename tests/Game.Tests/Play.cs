using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads a scene through the start's own scene code and plays commands, as typed.</summary>
public class Play
{
    readonly Host host;
    readonly StringWriter output = new StringWriter();

    [ModuleInitializer]
    internal static void Boot()
    {
        // As a game's boot code would, before the first tween: the pool holds sixteen.
        Z.Tools.ZTween.ZTweenManager.Initialize(16);
    }

    public Play(string scene)
    {
        Console.SetOut(output);
        // Each test is a new launch of the game: the static input mode starts in button mode.
        GameController.inputMode = 1;
        host = new Host(scene);
    }

    /// <summary>Runs the commands and returns what was printed since the last call.</summary>
    public string Do(params string[] commands)
    {
        foreach (var c in commands) host.Run(c);
        var printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects().Find(o => o.name == name);
    }

    public static T Field<T>(object target, string name)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new ArgumentException(name);
    }
}
