/*
 * Checks UI behaviours: a hoverable screen button, a click on a collider through the camera, a
 * label turning with the camera, a swaying panel, fades and moves that raise events, an image
 * switcher and a per-letter font cycler. Timing is checked by running set seconds and reading
 * colours, positions or text; events are counted through their listeners. Mouse positions are in
 * screen pixels, with 960,540 the centre of view.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UiTests : Scene
{
    [Fact]
    public void HoveringASimpleButtonShakesAndSwapsAndAClickInsideRaisesOnClickUnlessCovered()
    {
        // The button sits at 500,500; the test treats 540,460 as inside and 560,460 as outside.
        var button = new GameObject("Button", typeof(RectTransform), typeof(Image)).AddComponent<SimpleButton>();
        button.transform.position = new Vector3(500f, 500f, 0f);
        button.shakeTarget = Point(500f, 520f, 0f);
        button.activateOnHover = new GameObject("Glow");
        button.activateOnHover.SetActive(false);
        button.deactivateOnHover = new GameObject("Plain");
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        Engine.Step();

        Input.SetMousePosition(new Vector2(540f, 460f));
        Engine.Step();
        Assert.True(button.activateOnHover.activeSelf);
        Assert.False(button.deactivateOnHover.activeSelf);
        // While hovered the shake target is moved off its rest position.
        Assert.NotEqual(new Vector3(500f, 520f, 0f), button.shakeTarget.localPosition);
        Press(KeyCode.Mouse0);
        Assert.Equal(1, clicks);

        Input.SetMousePosition(new Vector2(560f, 460f));
        Engine.Run(0.5f);
        Assert.False(button.activateOnHover.activeSelf);
        Assert.True(button.deactivateOnHover.activeSelf);
        // Half a second after leaving, the shake target is exactly back at rest and the hover swap
        // is undone.
        Assert.Equal(new Vector3(500f, 520f, 0f), button.shakeTarget.localPosition);
        // A click outside the button must not raise onClick.
        Press(KeyCode.Mouse0);
        Assert.Equal(1, clicks);
        // A later Image at the same place covers the button, so a click inside it no longer
        // counts.
        Rect("Popup", 500f, 500f).gameObject.AddComponent<Image>();
        Click(540f, 460f);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void AClickOnTheCollidersBoxRaisesImageClickHandlersOnClick()
    {
        // The camera at the origin looks down +z at the box 5 units away, so the screen centre
        // hits it and 100,100 misses.
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var image = Place(new GameObject("Image", typeof(BoxCollider)), 0f, 0f, 5f).AddComponent<ImageClickHandler>();
        int clicks = 0;
        image.onClick.AddListener(() => clicks++);

        Input.SetMousePosition(new Vector2(960f, 540f));
        Press(KeyCode.Mouse0);
        Assert.Equal(1, clicks);
        Input.SetMousePosition(new Vector2(100f, 100f));
        Press(KeyCode.Mouse0);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void AUILabelTurnsToFaceAlongTheCamerasView()
    {
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        camera.transform.rotation = Quaternion.Euler(20f, 45f, 0f);
        // The label ends with the camera's own forward, not a forward pointing from the camera to
        // the label.
        var label = Place(new GameObject("Label", typeof(UI)), 5f, 1f, 5f);
        Engine.Step();
        Near(camera.transform.forward, label.transform.forward, 1e-4f);
    }

    [Fact]
    public void UISwaySwaysRoundItsPlaceOrRoundTheTargetItMovesTo()
    {
        var sway = Rect("Panel", 100f, 100f).gameObject.AddComponent<UISway>();
        var xs = new List<float>();
        for (int frame = 0; frame < 400; frame++, Engine.Step()) xs.Add(((RectTransform)sway.transform).anchoredPosition.x);
        // Left alone the panel sways 10 either side of its x of 100.
        Assert.Equal((90f, 110f), (System.Math.Round(xs.Min()), System.Math.Round(xs.Max())));

        (sway.moveToTarget, sway.targetPosition) = (true, new Vector2(300f, 200f));
        // After five seconds to reach the target, the sway centres on x 300 while y settles at
        // 200.
        Engine.Run(5f);
        xs.Clear();
        for (int frame = 0; frame < 754; frame++, Engine.Step()) xs.Add(((RectTransform)sway.transform).anchoredPosition.x);
        Assert.Equal((290f, 310f), (System.Math.Round(xs.Min()), System.Math.Round(xs.Max())));
        Assert.Equal(200f, ((RectTransform)sway.transform).anchoredPosition.y, 1);
    }

    [Fact]
    public void FadeAlphaFadesTheImageOutAndMovesTheOtherObjectEachRaisingItsEventOnce()
    {
        var fade = new GameObject("Cover", typeof(Image)).AddComponent<FadeAlpha>();
        (fade.objectToMove, fade.targetTransform, fade.moveDuration) = (Point(0f, 0f, 0f), Point(4f, 0f, 0f), 2f);
        int faded = 0, moved = 0;
        fade.onFadeComplete.AddListener(() => faded++);
        fade.onMoveComplete.AddListener(() => moved++);
        Image image = fade.GetComponent<Image>();

        // Half the image's alpha is gone at 0.5 s and all of it by 1.05 s, so the fade lasts about
        // a second.
        Engine.Run(0.5f);
        Assert.Equal(0.5f, image.color.a, 1);
        Engine.Run(0.55f);
        // onFadeComplete fires when the fade ends, while the two-second move has not yet finished.
        Assert.Equal((0f, 1, 0), (image.color.a, faded, moved));
        Engine.Run(1.5f);
        // The move ends exactly on the target by 2.55 s, with each event raised once.
        Assert.Equal(new Vector3(4f, 0f, 0f), fade.objectToMove.position);
        Assert.Equal((1, 1), (faded, moved));
    }

    [Fact]
    public void FadeInImageFadesInAndGoesOnWhilePausedWhenItIgnoresThePause()
    {
        var fader = Add<FadeInImage>("Fader");
        fader.imageToFade = Add<Image>("Picture");
        int complete = 0;
        fader.onFadeComplete.AddListener(() => complete++);
        Engine.Step();

        // StartFade sets alpha near 0 at once; about half after one second suggests a fade of
        // about two seconds.
        fader.StartFade();
        Assert.InRange(fader.imageToFade.color.a, 0f, 0.01f);
        Engine.Run(1f);
        Assert.Equal(0.5f, fader.imageToFade.color.a, 1);
        (Time.timeScale, fader.obeyPause) = (0f, false);
        Engine.Run(1.1f);
        Assert.Equal((1f, 1), (fader.imageToFade.color.a, complete));
    }

    [Fact]
    public void ObjectToCanvasEasesToItsTargetActivatesTheObjectThenFadesThePanelIn()
    {
        var phone = Rect("Phone", 0f, 0f).gameObject.AddComponent<ObjectToCanvas>();
        (phone.targetPosition, phone.moveDuration, phone.fadeDuration) = (Point(100f, 200f, 0f), 1f, 1f);
        (phone.fadeImage, phone.objectToActivate) = (Add<Image>("White Panel"), new GameObject("Screen"));
        phone.objectToActivate.SetActive(false);
        int complete = 0;
        phone.OnFadeComplete.AddListener(() => complete++);

        Engine.Run(0.5f);
        // At half the move time the phone is within 2 of the halfway point 50,100, while the panel
        // stays clear.
        Near(new Vector3(50f, 100f, 0f), phone.transform.position, 2f);
        Assert.Equal(0f, phone.fadeImage.color.a);
        Engine.Run(0.55f);
        // The move ends exactly on the target and then the object is switched on.
        Assert.Equal(new Vector3(100f, 200f, 0f), phone.transform.position);
        Assert.True(phone.objectToActivate.activeSelf);
        Engine.Run(1.05f);
        // The panel fades in only after the move, reaching alpha 1 about a second later with one
        // OnFadeComplete.
        Assert.Equal((1f, 1), (phone.fadeImage.color.a, complete));
    }

    [Fact]
    public void TwoImagesTakeTurnsEverySwitchInterval()
    {
        var switcher = Add<ImageSwitcherUI>("Switcher");
        (switcher.image1, switcher.image2) = (new GameObject("One"), new GameObject("Two"));
        var shown = new List<string>();
        // An entry is added only when the active image differs from the last recorded one, so
        // shown lists each switch once.
        for (int frame = 0; frame < 200; frame++, Engine.Step())
            if (shown.Count == 0 || !switcher.image1.activeSelf == (shown[shown.Count - 1] == "One"))
                shown.Add(switcher.image1.activeSelf ? "One" : "Two");
        // Over 200 frames the images switch three times starting from One, and exactly one is
        // active at the end.
        Assert.Equal(new[] { "One", "Two", "One", "Two" }, shown);
        Assert.NotEqual(switcher.image1.activeSelf, switcher.image2.activeSelf);
    }

    [Fact]
    public void EachLetterIsShownInEachFontInTurnThenThePlainTextComesBack()
    {
        // The text "ab" with two fonts and looping off: each letter in turn is wrapped in a TMP
        // font tag for each font, then the plain text returns.
        var text = Add<TextMeshProUGUI>("Title");
        text.text = "ab";
        var cycler = text.gameObject.AddComponent<LetterFontCycler>();
        (cycler.fonts, cycler.loop) = (new[] { new TMP_FontAsset { name = "F1" }, new TMP_FontAsset { name = "F2" } }, false);
        var shown = new List<string>();
        for (int frame = 0; frame < 60; frame++, Engine.Step())
            if (shown.Count == 0 || shown[shown.Count - 1] != text.text) shown.Add(text.text);
        Assert.Equal(new[] { "ab", "<font=\"F1\">a</font>b", "<font=\"F2\">a</font>b", "a<font=\"F1\">b</font>", "a<font=\"F2\">b</font>", "ab" }, shown);
    }
}
