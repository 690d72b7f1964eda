using UnityEngine;
using Xunit;

public class UiTests : Scene
{
    [Fact]
    public void HoveringASimpleButtonShakesAndSwapsAndAClickInsideRaisesOnClick()
    {
        var button = new GameObject("Button", typeof(RectTransform)).AddComponent<SimpleButton>();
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
        Assert.NotEqual(new Vector3(500f, 520f, 0f), button.shakeTarget.localPosition);
        Press(KeyCode.Mouse0);
        Assert.Equal(1, clicks);

        Input.SetMousePosition(new Vector2(560f, 460f));
        Engine.Run(0.5f);
        Assert.False(button.activateOnHover.activeSelf);
        Assert.True(button.deactivateOnHover.activeSelf);
        Assert.Equal(new Vector3(500f, 520f, 0f), button.shakeTarget.localPosition);
        Press(KeyCode.Mouse0);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void AClickOnTheCollidersBoxRaisesImageClickHandlersOnClick()
    {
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
}
