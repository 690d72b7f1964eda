using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is static state: tests never run in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh player and builds its level before the first frame.</summary>
public abstract class Scene
{
    protected readonly List<string> log = new List<string>();

    protected Scene()
    {
        Engine.Reset();
        Application.logMessageReceived += (message, stackTrace, type) => log.Add(message);
    }

    protected static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    /// <summary>Holds the key for one frame, then lets it go for one.</summary>
    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
        Engine.Step();
    }
}
