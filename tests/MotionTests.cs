/*
 * Checks components that move or animate over time: a mover, a billboard that turns toward the
 * camera and glides between targets, a fading squish loop and a pulsing light. Tests step frames,
 * sample positions, rotations, scales or colours, and compare extremes, ranges and arrival counts.
 * Sign and the arrived field are shared by both billboard tests, with each onArrive adding to
 * arrived.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MotionTests : Scene
{
    /// <summary>
    /// Places a camera tagged MainCamera at x,0,z so a test can choose the side the billboard must
    /// face.
    /// </summary>
    static Camera MainCamera(float x, float z)
    {
        var camera = Place(new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }, x, 0f, z);
        return camera.GetComponent<Camera>();
    }

    [Fact]
    public void SmoothMoverGoesAtItsSpeedToTheTargetThenRaisesOnArrivedOnce()
    {
        // The target is 3 units away; being near 1.5 after 0.5 s means a speed of about 3 per
        // second, so the mover arrives well within 1.5 s.
        var mover = Add<SmoothMover>("Mover");
        mover.targetPosition = Point(3f, 0f, 0f);
        int arrived = 0;
        mover.onArrived.AddListener(() => arrived++);
        Engine.Step();

        mover.StartMoving();
        Engine.Run(0.5f);
        Near(new Vector3(1.5f, 0f, 0f), mover.transform.position, 0.06f);
        Engine.Run(1f);
        Near(new Vector3(3f, 0f, 0f), mover.transform.position, 0.05f);
        Assert.Equal(1, arrived);
    }

    Billboard Sign()
    {
        // Base rotation is -90 about x with both bob switches on; childToBob is parented under the
        // sign so its local y shows the child bob.
        var billboard = Add<Billboard>("Sign");
        (billboard.baseRotationEuler, billboard.enableBobbing, billboard.enableChildBobbing) = (new Vector3(-90f, 0f, 0f), true, true);
        billboard.childToBob = Point(0f, 0f, 0f);
        billboard.childToBob.SetParent(billboard.transform);
        billboard.onArrive.AddListener(() => arrived++);
        return billboard;
    }

    /// <summary>
    /// xUnit builds a new test class instance for each test, so this counter starts at 0 in each
    /// billboard test.
    /// </summary>
    int arrived;

    [Fact]
    public void ABillboardFacesTheCameraAboutTheVerticalBobsAndGlidesToItsTarget()
    {
        var camera = MainCamera(10f, 0f);
        var billboard = Sign();
        billboard.moveTarget = Point(0f, 0f, 5f);
        var heights = new List<float>();
        for (int frame = 0; frame < 60; frame++)
        {
            Engine.Step();
            heights.Add(billboard.transform.position.y);
        }
        // With the camera at +x the rotated up vector points along +x, so the sign turns toward
        // the camera about the vertical only.
        Near(new Vector3(1f, 0f, 0f), billboard.transform.rotation * Vector3.up);
        // Over 60 frames the height spans 0.19 to 0.2, a bob of about 0.1 each way.
        Assert.InRange(heights.Max() - heights.Min(), 0.19f, 0.2f);
        Assert.NotEqual(0f, billboard.childToBob.localPosition.y);

        camera.transform.position = new Vector3(0f, 0f, -10f);
        billboard.MoveToTarget();
        Engine.Run(2.1f);
        // After the camera moves to -z the sign turns to -z and reaches the target's x and z, with
        // y left to the bob.
        Near(new Vector3(0f, 0f, -1f), billboard.transform.rotation * Vector3.up);
        Near(new Vector3(0f, billboard.transform.position.y, 5f), billboard.transform.position);
        Assert.Equal(1, arrived);
    }

    [Fact]
    public void ABillboardGlidesThroughItsTargetsAndForceDisableStopsItUntilForceEnable()
    {
        var camera = MainCamera(0f, -10f);
        var billboard = Sign();
        (billboard.moveTargets, billboard.moveDurations) = (new[] { Point(2f, 0f, 0f), Point(2f, 0f, 2f) }, new[] { 0.5f });
        billboard.moveTarget = Point(9f, 0f, 9f);
        Engine.Step();

        billboard.MoveThroughTargets();
        Engine.Run(0.6f);
        Assert.Equal(1, arrived);
        Assert.Equal(2f, billboard.transform.position.x, 3);
        Engine.Run(2.1f);
        // The second leg has no listed duration yet finishes within 2.1 more seconds, raising the
        // second arrival.
        Assert.Equal(2, arrived);
        Near(new Vector3(2f, billboard.transform.position.y, 2f), billboard.transform.position);

        billboard.MoveToTarget();
        // ForceDisable right after MoveToTarget stops both the move and the turn: no arrival, and
        // the rotation stays the -90 base despite the moved camera.
        billboard.ForceDisable();
        camera.transform.position = new Vector3(10f, 0f, 2f);
        Engine.Run(3f);
        Assert.Equal(2, arrived);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.Euler(-90f, 0f, 0f), billboard.transform.rotation), 2);
        // One frame after ForceEnable the sign faces the camera at +x again.
        billboard.ForceEnable();
        Engine.Step();
        Near(new Vector3(1f, 0f, 0f), billboard.transform.rotation * Vector3.up);
    }

    [Fact]
    public void FadeSquishLoopsFadingInPastItsSizeRecoilingHoldingAndFadingOut()
    {
        var squish = new GameObject("Blob", typeof(Renderer));
        squish.transform.localScale = new Vector3(2f, 2f, 2f);
        var fade = squish.AddComponent<FadeSquish>();
        (fade.delayRange, fade.holdTimeRange, fade.squishRange) = (new Vector2(0.5f, 0.5f), new Vector2(1f, 1f), new Vector2(1.2f, 1.2f));
        (fade.fadeInTime, fade.fadeOutTime) = (1f, 1f);
        Material material = squish.GetComponent<Renderer>().material;
        var seen = new List<(float scale, float alpha)>();
        for (int frame = 0; frame < 480; frame++, Engine.Step())
            seen.Add((squish.transform.localScale.x, material.color.a));

        // 3000 is Unity's Transparent render queue, which the fade needs for alpha to show.
        Assert.Equal(3000, material.renderQueue);
        // Frame 1 is 0.8 of the base 2 with alpha 0; the peak 2.4 is 2 times squish 1.2; frame 150
        // is back at size 2 and opaque; frame 240 has restarted the loop at 1.6 and alpha 0.
        Assert.Equal((1.6f, 0f), (seen[1].scale, seen[1].alpha));
        Assert.Equal(2.4f, seen.Take(120).Max(s => s.scale), 2);
        Assert.Equal((2f, 1f), (seen[150].scale, seen[150].alpha));
        Assert.Equal((1.6f, 0f), (seen[240].scale, seen[240].alpha));
        Assert.True(seen[360].alpha > 0.9f);
    }

    [Fact]
    public void TheLightSwingsRoundItsBaseIntensity()
    {
        // The light keeps its default intensity, and the samples are expected to swing from 0.5 to
        // 1.5, half a unit either side of 1.
        var pulse = Add<LightIntensityPulse>("Pulse");
        pulse.targetLight = Add<Light>("Lamp");
        var seen = new List<float>();
        for (int frame = 0; frame < 240; frame++, Engine.Step()) seen.Add(pulse.targetLight.intensity);
        Assert.Equal((0.5f, 1.5f), ((float)System.Math.Round(seen.Min(), 2), (float)System.Math.Round(seen.Max(), 2)));
    }
}
