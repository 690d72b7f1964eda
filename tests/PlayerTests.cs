/*
 * Drives the player controller with held keys and mouse positions, then checks where the body
 * goes, how the camera bobs and pitches, and which footstep and zone sounds are played. Sounds are
 * read from log lines of the form "[sound] <object> plays <clip> at volume <v>" collected by the
 * Scene base. A timeScale of 0 is expected to freeze both walking and turning.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : Scene
{
    [Fact]
    public void WalkingMovesBobsStepsInTurnAndSoundsAZoneOnceAnEntry()
    {
        var player = Player();
        player.footstepAudioSource = player.gameObject.AddComponent<AudioSource>();
        player.footstepSounds.AddRange(new[] { Clip("step1"), Clip("step2") });
        player.environmentAudioSource = Add<AudioSource>("Ambience");
        player.environmentSounds.Add(Clip("wind"));
        // A 1-unit trigger box at z 3 lies on the path walked with W, so the walk enters it once.
        player.environmentTriggers.Add(Zone(3f, 1f));
        Transform camera = player.playerCamera;

        Input.SetKey(KeyCode.W, true);
        // lowest starts above any camera height and highest at 0, so the first sample sets both.
        float lowest = 9f, highest = 0f;
        for (int frame = 0; frame < 120; frame++)
        {
            Engine.Step();
            lowest = System.Math.Min(lowest, camera.localPosition.y);
            highest = System.Math.Max(highest, camera.localPosition.y);
        }
        Input.SetKey(KeyCode.W, false);

        Assert.InRange(player.transform.position.z, 6f, 10f);
        Assert.Equal(0f, player.transform.position.x, 3);
        Assert.Equal(0f, player.transform.position.y, 3);
        // The camera height spans 0.05 to 0.061 over two seconds of walking, the size of the head
        // bob.
        Assert.InRange(highest - lowest, 0.05f, 0.061f);
        var steps = log.Where(line => line.StartsWith("[sound] Player")).ToList();
        // Footsteps go through the two clips in order and wrap back to the first, each at volume
        // 0.09.
        Assert.Equal(new[] { "step1", "step2", "step1" }.Select(clip => $"[sound] Player plays {clip} at volume 0.09"), steps.Take(3));
        Assert.Equal(1, Logged("[sound] Ambience plays wind at volume 1"));

        // Walking back passes through the zone again, so wind plays a second time, once for each
        // entry.
        Hold(KeyCode.S, 3f);
        Assert.True(player.transform.position.z < 2f);
        Assert.Equal(2, Logged("[sound] Ambience plays wind at volume 1"));
    }

    [Fact]
    public void TheMouseTurnsTheBodyAndPitchesTheCameraWithinNinetyAndAPauseFreezesBoth()
    {
        var player = Player();
        Engine.Step();

        // The large mouse jump is expected to turn the body to face +x and to pitch the camera to
        // the 90-degree clamp.
        Input.SetMousePosition(new Vector2(450f, -2000f));
        Engine.Step();
        Assert.Equal(1f, player.transform.forward.x, 3);
        Assert.Equal(0f, Quaternion.Angle(player.playerCamera.localRotation, Quaternion.Euler(90f, 0f, 0f)), 1);
        Hold(KeyCode.W, 0.5f);
        Assert.True(player.transform.position.x > 1f);
        // Walking now goes along +x because movement follows the body's facing.
        Assert.Equal(0f, player.transform.position.z, 3);

        Vector3 before = player.transform.position;
        // With timeScale 0 neither the mouse nor W may change position or facing.
        Time.timeScale = 0f;
        Input.SetMousePosition(new Vector2(0f, 0f));
        Hold(KeyCode.W, 0.5f);
        Assert.Equal(before, player.transform.position);
        Assert.Equal(1f, player.transform.forward.x, 3);
    }
}
