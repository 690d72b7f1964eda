using System.Collections.Generic;
using System.Linq;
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

    protected int Logged(string message) => log.Count(line => line == message);

    protected static T Add<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    protected static AudioClip Clip(string name) => new AudioClip { name = name };

    protected static Transform Point(float x, float y, float z) => Place(new GameObject("Point"), x, y, z).transform;

    protected static GameObject Place(GameObject gameObject, float x, float y, float z)
    {
        gameObject.transform.position = new Vector3(x, y, z);
        return gameObject;
    }

    /// <summary>A level's player: a CharacterController body tagged Player with a camera child tagged MainCamera.</summary>
    protected static PlayerController Player()
    {
        var body = new GameObject("Player") { tag = "Player" };
        body.AddComponent<CharacterController>();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.transform.SetParent(body.transform);
        camera.transform.localPosition = new Vector3(0f, 1.6f, 0f);
        var player = body.AddComponent<PlayerController>();
        player.playerCamera = camera.transform;
        return player;
    }

    /// <summary>A trigger box of the given size at z on the player's way.</summary>
    protected static BoxCollider Zone(float z, float size)
    {
        var box = Place(new GameObject("Zone"), 0f, 0f, z).AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(size, size, size);
        return box;
    }

    protected static RectTransform Rect(string name, float x, float y) =>
        (RectTransform)Place(new GameObject(name, typeof(RectTransform)), x, y, 0f).transform;

    protected static void Near(Vector3 expected, Vector3 actual, float within = 0.01f) =>
        Assert.InRange(Vector3.Distance(expected, actual), 0f, within);

    protected static void Click(float x, float y)
    {
        Input.SetMousePosition(new Vector2(x, y));
        Press(KeyCode.Mouse0);
    }

    protected static void Hold(KeyCode key, float seconds)
    {
        Input.SetKey(key, true);
        Engine.Run(seconds);
        Input.SetKey(key, false);
    }

    /// <summary>Holds the key for one frame, then lets it go for one.</summary>
    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Engine.Step();
        Input.SetKey(key, false);
        Engine.Step();
    }
}
