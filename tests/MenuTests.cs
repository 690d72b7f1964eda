/*
 * Drives pause, scene change, quit, cursor, envelope and mouse-cross components through frames and
 * checks their visible state, log lines and event counts. Each test builds its objects with the
 * Scene helpers, runs frames with Engine.Step or Engine.Run, then asserts. Press holds a key for
 * one frame and releases it for the next, so each Press costs two frames.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : Scene
{
    PauseMenu Pause(string name)
    {
        // Both panels start inactive, so the first Escape can be seen switching them on and the
        // second switching them off.
        var menu = Add<PauseMenu>(name);
        (menu.pauseMenu, menu.blurPanel) = (new GameObject("Menu"), new GameObject("Blur"));
        menu.pauseMenu.SetActive(false);
        menu.blurPanel.SetActive(false);
        return menu;
    }

    [Fact]
    public void EscapePausesAndResumesLockingTheCursorAgain()
    {
        var menu = Pause("Pause");
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        // The lock and hidden cursor are set before the first frame, and the second Escape is
        // expected to bring back exactly that Locked state.
        Engine.Step();

        Press(KeyCode.Escape);
        Assert.True(menu.IsPaused() && menu.pauseMenu.activeSelf && menu.blurPanel.activeSelf && Cursor.visible);
        // Pausing is expected to stop game time with timeScale 0 and to free the cursor.
        Assert.Equal((0f, CursorLockMode.None), (Time.timeScale, Cursor.lockState));
        Press(KeyCode.Escape);
        Assert.False(menu.IsPaused() || menu.pauseMenu.activeSelf || menu.blurPanel.activeSelf || Cursor.visible);
        Assert.Equal((1f, CursorLockMode.Locked), (Time.timeScale, Cursor.lockState));
    }

    [Fact]
    public void ASecondPauseMenuGoesAndAFreeCursorStaysFree()
    {
        var first = Pause("Pause");
        var second = Pause("Pause Again");
        // After one frame the second menu's GameObject compares equal to null through Unity's
        // overloaded ==, meaning it was destroyed, while the first stays the shared Instance.
        Engine.Step();
        Assert.True(second.gameObject == null);
        Assert.Same(first, PauseMenu.Instance);

        // No lock is set beforehand here, so pausing and resuming is expected to leave lockState
        // at None rather than force Locked.
        Press(KeyCode.Escape);
        Press(KeyCode.Escape);
        Assert.Equal((false, CursorLockMode.None), (first.IsPaused(), Cursor.lockState));
    }

    [Fact]
    public void ChangeSceneLoadsASceneInTheBuildAndAnUnknownNameLoadsNothing()
    {
        GameObject menuRoot = null;
        // Loading the registered Menu scene builds Menu Root, so a successful load shows up as a
        // non-null menuRoot.
        Engine.AddScene("Menu", () => menuRoot = new GameObject("Menu Root"));
        var changer = Add<SceneChanger>("Changer");
        Engine.Step();

        changer.ChangeScene("Nowhere");
        Engine.Step();
        // An unknown name is expected to log this message once and keep the current scene, so
        // changer still exists.
        Assert.Equal(1, Logged("Scene Nowhere cannot be found! Make sure it's added to Build Settings."));
        Assert.True(changer != null);
        changer.ChangeScene("Menu");
        Engine.Step();
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // Loading Menu replaces the scene, so changer is destroyed and compares equal to null.
        Assert.True(changer == null && menuRoot != null);
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        Add<QuitGame>("Quit").Quit();
        // After Quit, ten seconds of running are expected to leave Time.time at 0, showing no game
        // time passed.
        Engine.Run(10f);
        Assert.Equal(0f, Time.time);
    }

    [Fact]
    public void TheCursorIsFreeAndVisibleWhenTheSceneStarts()
    {
        (Cursor.lockState, Cursor.visible) = (CursorLockMode.Locked, false);
        // The cursor was locked and hidden first, so the change made when the scene starts can be
        // observed.
        Add<ShowCursorOnSceneStart>("Menu");
        Engine.Step();
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
    }

    [Fact]
    public void TheEnvelopeSlidesInOpensOnAClickAndTheLetterMovesToItsTargets()
    {
        // The image starts at x 0 and is expected to have reached the target at 960,540 after two
        // seconds.
        var menu = Add<EnvelopeMenu>("Envelope Menu");
        (menu.movingImage, menu.targetTransform) = (Rect("Image", 0f, 540f), Point(960f, 540f, 0f));
        menu.envelopeObject = new GameObject("Envelope");
        menu.draggableChild = Rect("Letter", 300f, 300f);
        menu.draggableChild.SetParent(menu.envelopeObject.transform);
        menu.dragTargetTransform = Point(900f, 500f, 0f);
        menu.dragTargetTransform.rotation = Quaternion.Euler(0f, 0f, 30f);
        (menu.extraObject1, menu.extraObject2, menu.extraObject3) = (Rect("Stamp", 0f, 0f), Rect("Seal", 0f, 0f), Rect("Card", 0f, 0f));
        (menu.extraTarget1, menu.extraTarget2, menu.extraTarget3) = (Point(1f, 1f, 0f), Point(2f, 2f, 0f), Point(3f, 3f, 0f));
        int completed = 0;
        menu.onDragComplete.AddListener(() => completed++);

        Engine.Run(1f);
        // This click lands at 480,540, away from the image's end spot, and must not open the
        // envelope.
        Click(480f, 540f);
        Assert.False(menu.envelopeObject.activeSelf);
        Engine.Run(1f);
        Near(new Vector3(960f, 540f, 0f), menu.movingImage.position);
        // Clicking the arrived image opens the envelope and hides the image.
        Click(960f, 540f);
        Assert.True(menu.envelopeObject.activeSelf && !menu.movingImage.gameObject.activeSelf);
        // Clicking the letter at 300,300 is expected to move it within half a second to the drag
        // target's position and 30-degree turn, resize it to 800 by 1200, send the extras to their
        // targets and raise onDragComplete once.
        Click(300f, 300f);
        Engine.Run(0.5f);
        Near(new Vector3(900f, 500f, 0f), menu.draggableChild.position);
        Assert.True(Quaternion.Angle(Quaternion.Euler(0f, 0f, 30f), menu.draggableChild.rotation) < 0.1f);
        Assert.Equal(new Vector2(800f, 1200f), menu.draggableChild.sizeDelta);
        Near(new Vector3(2f, 2f, 0f), menu.extraObject2.position);
        Near(new Vector3(3f, 3f, 0f), menu.extraObject3.position);
        Assert.Equal(new Vector2(600f, 900f), menu.extraObject3.sizeDelta);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void OneOfFiveObjectsShowsByTheMousesPlaceOnTheCrossAndAPauseKeepsIt()
    {
        var activator = Add<MousePositionActivator>("Activator");
        var (middle, up, down, left, right) = (new GameObject("M"), new GameObject("U"), new GameObject("D"), new GameObject("L"), new GameObject("R"));
        (activator.middleObject, activator.upObject, activator.downObject, activator.leftObject, activator.rightObject) = (middle, up, down, left, right);
        // Each mouse place is paired with the one object expected to show; the corner 100,100 lies
        // on neither arm of the cross and falls back to middle.
        var places = new (float x, float y, GameObject shown)[]
            { (960f, 540f, middle), (960f, 900f, up), (1000f, 100f, down), (100f, 560f, left), (1800f, 500f, right), (100f, 100f, middle) };

        foreach (var (x, y, shown) in places)
        {
            Input.SetMousePosition(new Vector2(x, y));
            Engine.Step();
            // Where keeps the array order, so this checks that exactly one of the five is active
            // and that it is the expected one.
            Assert.Equal(new[] { shown }, new[] { middle, up, down, left, right }.Where(o => o.activeSelf));
        }
        // With timeScale 0 the move to the up place is expected to change nothing, so middle stays
        // shown.
        Time.timeScale = 0f;
        Input.SetMousePosition(new Vector2(960f, 900f));
        Engine.Step();
        Assert.True(middle.activeSelf && !up.activeSelf);
    }
}
