/*
 * Checks the key-hold object swapper, the draggable volume slider and the volume fader. Each test
 * builds stub objects and sets keys and the mouse through the Input stub, then advances frames
 * with Engine.Step or time with Engine.Run. It then compares object activity, volumes and how many
 * times a sound line appears in the log.
 */
using UnityEngine;
using Xunit;

public class AudioTests : Scene
{
    /// <summary>
    /// Names the original, swapped and speaker objects after the key, so a log line such as
    /// "[sound] Speaker e plays ..." tells which mapping sounded; both objects start active.
    /// </summary>
    static ObjectSwapOnKeyHold.SwapMapping Swap(string key, bool shift, bool loop) => new ObjectSwapOnKeyHold.SwapMapping
    {
        keyString = key, requiresShift = shift, loopSound = loop, soundClip = Clip("hum"),
        originalObj = new GameObject("Original " + key), swappedObj = new GameObject("Swapped " + key), audioSource = Add<AudioSource>("Speaker " + key),
    };

    [Fact]
    public void HoldingAMappedKeySwapsAndLoopsItsSoundAndLettingGoSwapsBack()
    {
        var swapper = Add<ObjectSwapOnKeyHold>("Swapper");
        var swap = Swap("e", false, true);
        // The invalid "Bad!" mapping comes first; the test expects one warning after a frame and
        // expects the valid "e" mapping after it to keep working.
        swapper.swaps = new[] { Swap("Bad!", false, false), swap };
        Engine.Step();
        Assert.Equal(1, Logged("Invalid key string: Bad!. Using None."));

        Input.SetKey(KeyCode.E, true);
        Engine.Run(0.5f);
        Assert.True(swap.swappedObj.activeSelf && !swap.originalObj.activeSelf && swap.audioSource.isPlaying);
        // Half a second of holding spans many frames, yet exactly one play line is expected, so
        // the sound starts once rather than every frame; "volume 1" is the default source volume
        // in the 0.## format, and ", looping" comes from loopSound.
        Assert.Equal(1, Logged("[sound] Speaker e plays hum at volume 1, looping"));
        Input.SetKey(KeyCode.E, false);
        Engine.Step();
        Assert.True(!swap.swappedObj.activeSelf && swap.originalObj.activeSelf && !swap.audioSource.isPlaying);
        Assert.Equal(1, Logged("[sound] Speaker e stops"));
    }

    [Fact]
    public void AShiftMappingNeedsShiftAndAPlainOneNeedsItUp()
    {
        var swapper = Add<ObjectSwapOnKeyHold>("Swapper");
        // Both mappings use Q and their speakers share the name "Speaker Q", so a log count of 1
        // means only one of them played.
        var (plain, shifted) = (Swap("Q", false, false), Swap("Q", true, false));
        swapper.swaps = new[] { plain, shifted };
        Input.SetKey(KeyCode.LeftShift, true);
        Hold(KeyCode.Q, 0.2f);
        Assert.True(shifted.swappedObj.activeSelf && !plain.swappedObj.activeSelf);
        Assert.Equal(1, Logged("[sound] Speaker Q plays hum at volume 1"));

        Input.SetKey(KeyCode.LeftShift, false);
        Input.SetKey(KeyCode.Q, true);
        Engine.Step();
        Assert.True(plain.swappedObj.activeSelf && !shifted.swappedObj.activeSelf);
        // The shifted mapping has just swapped back and neither mapping loops, yet no stop line is
        // expected.
        Assert.Equal(0, Logged("[sound] Speaker Q stops"));
    }

    static AudioSlider3D Slider()
    {
        var slider = new GameObject("Slider", typeof(RectTransform)).AddComponent<AudioSlider3D>();
        slider.track = Rect("Track", 500f, 500f);
        // A 200-wide track spans local x from -100 to 100 about its centre, which the slider
        // values below are measured against.
        slider.track.sizeDelta = new Vector2(200f, 20f);
        slider.handle = Rect("Handle", 500f, 500f);
        slider.handle.SetParent(slider.track);
        return slider;
    }

    [Fact]
    public void DraggingTheHandleSetsTheValueAndAppliesItToFadersAndSources()
    {
        var faded = Add<AudioSource>("Music");
        faded.volume = 0.4f;
        var fader = faded.gameObject.AddComponent<VolumeFader>();
        fader.audioSource = faded;
        // The second slider gets no faders or sources and is expected to log the warning once; the
        // first has both lists filled.
        var (slider, _) = (Slider(), Slider());
        slider.volumeFaders.Add(fader);
        var plain = Add<AudioSource>("Effects");
        slider.audioSources.Add(plain);
        Engine.Step();
        Assert.Equal(1, Logged("No VolumeFaders or AudioSources assigned!"));

        Input.SetMousePosition(new Vector2(505f, 500f));
        Input.SetKey(KeyCode.Mouse0, true);
        Engine.Step();
        Input.SetMousePosition(new Vector2(550f, 500f));
        Engine.Step();
        // Dragging to x = 550 puts the handle 50 right of the track centre at 500, giving 1 + 50 /
        // 100 = 1.5; the plain source clamps 1.5 to volume 1, while the faded source scales its
        // base of 0.4 to 0.4 × 1.5 = 0.6.
        Assert.Equal((1.5f, 50f, 1f), (slider.sliderValue, slider.handle.localPosition.x, plain.volume));
        Assert.Equal(0.6f, faded.volume, 4);
        Input.SetMousePosition(new Vector2(425f, 500f));
        Engine.Step();
        // At x = 425 the handle sits at -75 and the value is 1 - 75 / 100 = 0.25, so the faded
        // source gets 0.4 × 0.25 = 0.1.
        Assert.Equal((0.25f, -75f, 0.25f), (slider.sliderValue, slider.handle.localPosition.x, plain.volume));
        Assert.Equal(0.1f, faded.volume, 4);

        Input.SetKey(KeyCode.Mouse0, false);
        Engine.Step();
        Input.SetMousePosition(new Vector2(600f, 500f));
        Engine.Step();
        // Once the button is up, moving the mouse to 600 leaves the value where the drag ended.
        Assert.Equal(0.25f, slider.sliderValue);
    }

    [Fact]
    public void StartFadeMovesTheBaseVolumeToTheTargetAndTheMultiplierScalesIt()
    {
        var source = Add<AudioSource>("Music");
        source.volume = 0.8f;
        var fader = source.gameObject.AddComponent<VolumeFader>();
        fader.fadeDuration = 2f;
        Engine.Step();

        fader.StartFade(0.2f);
        Engine.Run(1f);
        // Halfway through the 2-second fade the volume is 0.8 + (0.2 - 0.8) × 0.5 = 0.5, as a
        // linear fade expects.
        Assert.Equal(0.5f, source.volume, 4);
        Engine.Run(1.1f);
        Assert.Equal(0.2f, source.volume, 5);
        fader.SetSliderMultiplier(0.5f);
        // The multiplier takes effect without another frame: 0.2 × 0.5 = 0.1.
        Assert.Equal(0.1f, source.volume, 5);
    }
}
