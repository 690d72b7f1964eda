/*
 * Walks a player into trigger boxes and checks the zone behaviours: a typed message, a dialogue
 * cinematic stepped with Space, a door opened with E, a fight camera zone and the door's last-open
 * path. The player starts at the origin, W walks it along +z into a box set up by Zone and S walks
 * it back out. Results are read from text, active flags, camera positions, logged sounds and event
 * counts.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Xunit;

public class ZoneTests : Scene
{
    [Fact]
    public void WalkingIntoATriggerTextTypesTheMessageThenHidesTheBox()
    {
        Player();
        // A 1-unit trigger box at z 3 on the player's path holds the typing zone.
        var zone = Zone(3f, 1f).gameObject.AddComponent<TriggerText>();
        zone.textBox = new GameObject("Text Box");
        zone.displayText = zone.textBox.AddComponent<TextMeshProUGUI>();
        zone.message = "Hi!";
        int finished = 0;
        zone.onLineFinished.AddListener(() => finished++);

        var shown = new List<string>();
        Input.SetKey(KeyCode.W, true);
        // The loop stops as soon as onLineFinished fires, and shown records the text only when it
        // changes, so it lists one more character each time.
        for (int frame = 0; frame < 60 && finished == 0; frame++)
        {
            Engine.Step();
            if (shown.Count == 0 || shown[shown.Count - 1] != zone.displayText.text) shown.Add(zone.displayText.text);
        }
        Input.SetKey(KeyCode.W, false);

        Assert.Equal(new[] { "", "H", "Hi", "Hi!" }, shown);
        Assert.Equal(1, finished);
        // The box stays visible when the line ends and is hidden about a second later.
        Assert.True(zone.textBox.activeSelf);
        Engine.Run(1.1f);
        Assert.False(zone.textBox.activeSelf);
    }

    [Fact]
    public void TheCinematicRunsOnceWithSpaceForEachLineWhileTheCameraMoves()
    {
        var player = Player();
        // A 1-unit box at z 2 starts the cinematic when the player walks in.
        var cinematic = Zone(2f, 1f).gameObject.AddComponent<TriggerDialogueCinematic>();
        cinematic.playerController = player;
        cinematic.mainCam = player.playerCamera.GetComponent<Camera>();
        cinematic.dialogueWindow = new GameObject("Dialogue");
        cinematic.dialogueText = cinematic.dialogueWindow.AddComponent<TextMeshProUGUI>();
        cinematic.smoothMoveTarget = Point(4f, 2f, 6f);
        cinematic.teleportTarget1 = Point(-5f, 1f, 0f);
        cinematic.teleportTarget2 = Point(5f, 1f, 0f);
        (cinematic.line1, cinematic.line2, cinematic.line3) = ("one", "two", "three");
        (cinematic.line4, cinematic.line5, cinematic.finalLine) = ("four", "five", "end");
        int started = 0, ended = 0;
        cinematic.onCinematicStart.AddListener(() => started++);
        cinematic.onCinematicEnd.AddListener(() => ended++);

        // One second of walking enters the box: the cinematic starts once, disables the player and
        // shows the dialogue.
        Hold(KeyCode.W, 1f);
        Assert.Equal(1, started);
        Assert.False(player.enabled);
        Assert.True(cinematic.dialogueWindow.activeSelf);
        Vector3 cameraStart = cinematic.mainCam.transform.position;

        var beforePress = new List<Vector3>();
        // Each of the six lines is ended by Space after 3 s, with the camera position sampled just
        // before each press.
        for (int press = 0; press < 6; press++)
        {
            Engine.Run(3f);
            beforePress.Add(cinematic.mainCam.transform.position);
            Press(KeyCode.Space);
        }
        Assert.Equal("end", cinematic.dialogueText.text);
        // Before the third press the camera is at smoothMoveTarget, then at each teleport target,
        // and back where it began before the last.
        Assert.True(Vector3.Distance(new Vector3(4f, 2f, 6f), beforePress[2]) < 1e-4f);
        Assert.True(Vector3.Distance(new Vector3(-5f, 1f, 0f), beforePress[3]) < 1e-4f);
        Assert.True(Vector3.Distance(new Vector3(5f, 1f, 0f), beforePress[4]) < 1e-4f);
        Assert.True(Vector3.Distance(cameraStart, beforePress[5]) < 1e-4f);
        Assert.Equal(1, ended);
        Assert.True(player.enabled);
        Assert.False(cinematic.dialogueWindow.activeSelf);

        // Walking out and back in must not start the cinematic a second time.
        Hold(KeyCode.S, 1.5f);
        Hold(KeyCode.W, 1.5f);
        Assert.Equal(1, started);
    }

    [Fact]
    public void EAtTheDoorOpensItWithItsSoundAndLeavingClosesIt()
    {
        Player();
        // A 2-unit box at z 2; the door's AudioSource makes its sounds log under Door.
        var doorway = Zone(2f, 2f).gameObject.AddComponent<DoorInteraction>();
        doorway.interactUI = new GameObject("Press E");
        doorway.door = new GameObject("Door");
        doorway.door.AddComponent<AudioSource>();
        (doorway.openSound, doorway.closeSound) = (Clip("creak"), Clip("slam"));
        doorway.openRotation = new Vector3(0f, 90f, 0f);
        int opened = 0, closed = 0;
        doorway.onOpen.AddListener(() => opened++);
        doorway.onClose.AddListener(() => closed++);
        // After one frame the prompt is hidden until the player enters the box.
        Engine.Step();
        Assert.False(doorway.interactUI.activeSelf);

        Hold(KeyCode.W, 0.5f);
        Assert.True(doorway.interactUI.activeSelf);
        Press(KeyCode.E);
        Engine.Run(3f);
        // Three seconds after E the door is within a degree of 90 on y, with one creak and one
        // onOpen.
        Assert.True(Quaternion.Angle(doorway.door.transform.localRotation, Quaternion.Euler(0f, 90f, 0f)) < 1f);
        Assert.Equal(1, opened);
        Assert.Equal(1, Logged("[sound] Door plays creak at volume 1"));

        // Leaving hides the prompt and the door swings shut, playing slam and raising onClose
        // once.
        Hold(KeyCode.S, 1.5f);
        Engine.Run(3f);
        Assert.False(doorway.interactUI.activeSelf);
        Assert.True(Quaternion.Angle(doorway.door.transform.localRotation, Quaternion.Euler(0f, 0f, 0f)) < 1f);
        Assert.Equal(1, closed);
        Assert.Equal(1, Logged("[sound] Door plays slam at volume 1"));
    }

    [Fact]
    public void EInTheZoneGlidesTheCameraToTheFightAndExitFightBringsItBack()
    {
        var player = Player();
        // The shown object carries a Billboard so the zone's switching of billboarding can be
        // checked.
        var zone = Zone(2f, 2f).gameObject.AddComponent<InteractableZone>();
        zone.popupUI = new GameObject("Popup");
        zone.objectToShow = new GameObject("Enemy");
        var billboard = zone.objectToShow.AddComponent<Billboard>();
        var tree = new GameObject("Tree");
        zone.objectsToDisableOnEnter.Add(tree);
        zone.fightCameraPosition = Point(0f, 3f, 8f);
        zone.mainCamera = player.playerCamera.GetComponent<Camera>();
        zone.playerMovement = player;
        zone.audioSource = Add<AudioSource>("Zone Audio");
        zone.cameraMoveSound = Clip("whoosh");
        int arrived = 0, exited = 0;
        zone.onCameraArrived.AddListener(() => arrived++);
        zone.onExitFight.AddListener(() => exited++);

        Hold(KeyCode.W, 0.5f);
        Engine.Run(1f);
        // Entering shows the popup and the shown object and hides the tree.
        Assert.True(zone.popupUI.activeSelf && zone.objectToShow.activeSelf);
        Assert.False(tree.activeSelf);
        Vector3 cameraStart = zone.mainCamera.transform.position;
        // E disables the player and plays whoosh at once; four seconds later the camera is within
        // 0.02 of the fight spot, onCameraArrived fired once and billboarding is off.
        Press(KeyCode.E);
        Assert.False(player.enabled);
        Assert.Equal(1, Logged("[sound] Zone Audio plays whoosh at volume 1"));
        Engine.Run(4f);
        Assert.True(Vector3.Distance(zone.mainCamera.transform.position, new Vector3(0f, 3f, 8f)) <= 0.02f);
        Assert.Equal(1, arrived);
        Assert.False(billboard.enableBillboard);

        // ExitFight glides the camera back to where it was, turns billboarding on and hands
        // control back to the player.
        zone.ExitFight();
        Engine.Run(4f);
        Assert.True(Vector3.Distance(zone.mainCamera.transform.position, cameraStart) <= 0.02f);
        Assert.True(player.enabled && billboard.enableBillboard);
        Assert.Equal(1, exited);
    }

    [Fact]
    public void LastOpenReplacesOnOpenOnceTheDoorIsNearlyOpenAndClosingFirstCancelsIt()
    {
        // No player or zone is used; the door methods are called directly.
        var doorway = Add<DoorInteraction>("Doorway");
        (doorway.interactUI, doorway.door, doorway.openRotation) = (new GameObject("Prompt"), new GameObject("Door"), new Vector3(0f, 90f, 0f));
        int opened = 0, closed = 0, lastOpened = 0;
        doorway.onOpen.AddListener(() => opened++);
        doorway.onClose.AddListener(() => closed++);
        doorway.onLastOpen.AddListener(() => lastOpened++);
        Engine.Step();

        // LastOpen makes the opening raise onLastOpen instead of onOpen, and closing 0.2 s in
        // drops that raise, so only onClose fires.
        doorway.LastOpen();
        doorway.OpenDoor();
        Engine.Run(0.2f);
        doorway.CloseDoor();
        Engine.Run(3f);
        Assert.Equal((0, 1, 0), (opened, closed, lastOpened));
        // Toggling opens the door again: onLastOpen is not raised at 0.5 s but is once the door is
        // nearly open, still without onOpen.
        doorway.ToggleDoorExternal();
        Engine.Run(0.5f);
        Assert.Equal(0, lastOpened);
        Engine.Run(3f);
        Assert.Equal((0, 1, 1), (opened, closed, lastOpened));

        doorway.ToggleDoorExternal();
        doorway.OpenDoor();
        // The toggle closes the door and OpenDoor now raises onOpen at once, so the last-open mark
        // has been used up.
        Assert.Equal((1, 2, 1), (opened, closed, lastOpened));
    }

    [Fact]
    public void LeavingTheZoneShowsItsListAndEnableDisabledObjectsShowsBothListsAndAFightNeedsNoObject()
    {
        var player = Player();
        // No sound or shown object is set, so the fight must still run and end without them.
        var zone = Zone(2f, 2f).gameObject.AddComponent<InteractableZone>();
        var (tree, sign) = (new GameObject("Tree"), new GameObject("Sign"));
        sign.SetActive(false);
        zone.objectsToDisableOnEnter.Add(tree);
        zone.objectsToEnableOnExit.Add(sign);
        zone.popupUI = new GameObject("Popup");
        (zone.mainCamera, zone.fightCameraPosition, zone.playerMovement) = (player.playerCamera.GetComponent<Camera>(), Point(0f, 3f, 8f), player);

        Hold(KeyCode.W, 0.5f);
        Assert.True(zone.popupUI.activeSelf && !tree.activeSelf && !sign.activeSelf);
        Press(KeyCode.E);
        Engine.Run(4f);
        zone.ExitFight();
        Engine.Run(4f);
        Assert.True(player.enabled);
        Hold(KeyCode.S, 1.5f);
        // Leaving switches on the exit list while the tree stays hidden; EnableDisabledObjects
        // then brings back the entry list too.
        Assert.True(!zone.popupUI.activeSelf && !tree.activeSelf && sign.activeSelf);
        zone.EnableDisabledObjects();
        Assert.True(tree.activeSelf);
    }
}
