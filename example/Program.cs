// The start: does the Unity player's part and the person's at the keyboard, no more. It builds
// one level from the game's scripts, plays it with a short scripted input and prints what happens.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays one level with scripted keys and prints the level's state after each action. BuildLevel is
/// registered as the scene's build, so it runs only when the engine opens the scene at the end of a
/// frame. It wires the player, a message zone, a doorway, a pause menu and a quit button, and keeps
/// the text box, door transform and quit button in static fields that Act reads after each step.
/// Hold drives keys through the host's Input calls and advances frames. Say stamps each line with
/// scaled game time, which stands still while timeScale is 0.
/// </summary>
static class Program
{
    static TMP_Text shownText;
    static Transform door;
    static QuitGame quit;

    static void Main()
    {
        Engine.AddScene("Level", BuildLevel);
        SceneManager.LoadScene("Level");
        // LoadScene only marks the scene. This first frame turns play on, then at its end runs
        // BuildLevel and wakes the new scripts, so no object exists before it.
        Engine.Step();

        Act("walk forward into the message zone (W held 1 s), then wait 1 s", () => { Hold(KeyCode.W, 1f); Engine.Run(1f); });
        Act("walk on to the door (W held 0.6 s), press E, wait 2 s", () => { Hold(KeyCode.W, 0.6f); Hold(KeyCode.E, 0.1f); Engine.Run(2f); });
        Act("press Escape", () => Hold(KeyCode.Escape, 0.1f));
        Act("press Escape again", () => Hold(KeyCode.Escape, 0.1f));
        // Run stops early once Application.Quit has set the engine's quitting flag, so 60 s is
        // only an upper bound.
        Act("QuitGame.Quit, then play on for up to 60 s", () => { quit.Quit(); Engine.Run(60f); });
        Say("the game has ended through Quit");
    }

    static void Act(string what, Action act)
    {
        Say(what);
        act();
        // activeSelf is enough because the text box has no parent. An inactive box reads as no
        // text shown.
        string text = shownText.gameObject.activeSelf ? $"\"{shownText.text}\"" : "none";
        Say($"text shown: {text} | door angle: {Quaternion.Angle(Quaternion.Euler(0f, 0f, 0f), door.localRotation):0} degrees" +
            $" | paused: {PauseMenu.Instance.IsPaused()}, timeScale {Time.timeScale}, cursor {Cursor.lockState}");
    }

    static void BuildLevel()
    {
        var player = new GameObject("Player", typeof(CharacterController)) { tag = "Player" };
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        camera.transform.SetParent(player.transform);
        camera.transform.localPosition = new Vector3(0f, 1.6f, 0f);
        var controller = player.AddComponent<PlayerController>();
        controller.playerCamera = camera.transform;
        controller.footstepAudioSource = player.AddComponent<AudioSource>();
        controller.footstepSounds.Add(new AudioClip { name = "step-left" });
        controller.footstepSounds.Add(new AudioClip { name = "step-right" });

        var message = Trigger("Message Zone", 3f, 1f).AddComponent<TriggerText>();
        message.textBox = new GameObject("Text Box");
        message.displayText = shownText = message.textBox.AddComponent<TextMeshProUGUI>();
        message.message = "The door is ahead.";
        message.onLineFinished.AddListener(() => Say("the message is typed"));

        var doorway = Trigger("Doorway", 7f, 3f).AddComponent<DoorInteraction>();
        doorway.interactUI = new GameObject("Press E Prompt");
        doorway.door = new GameObject("Door", typeof(AudioSource));
        door = doorway.door.transform;
        doorway.openRotation = new Vector3(0f, 90f, 0f);
        doorway.openSound = new AudioClip { name = "door-open" };
        doorway.closeSound = new AudioClip { name = "door-close" };
        doorway.onOpen.AddListener(() => Say("the door opens"));

        var menu = new GameObject("Pause").AddComponent<PauseMenu>();
        menu.pauseMenu = new GameObject("Pause Menu");
        menu.blurPanel = new GameObject("Blur Panel");
        menu.pauseMenu.SetActive(false);
        menu.blurPanel.SetActive(false);

        quit = new GameObject("Quit Button").AddComponent<QuitGame>();
    }

    static GameObject Trigger(string name, float z, float size)
    {
        var zone = new GameObject(name);
        zone.transform.position = new Vector3(0f, 0f, z);
        var box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(size, size, size);
        return zone;
    }

    static void Hold(KeyCode key, float seconds)
    {
        // A key is seen only on frames stepped while it is held. At the 1/60 s step, 0.1 s gives
        // six frames, so GetKeyDown is true on the first of them only. The frame stepped after the
        // release lets scripts see the key go up.
        Input.SetKey(key, true);
        Engine.Run(seconds);
        Input.SetKey(key, false);
        Engine.Step();
    }

    static void Say(string what) => Console.WriteLine($"{Time.time,6:0.00} s  > {what}");
}
