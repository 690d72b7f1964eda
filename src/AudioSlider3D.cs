/*
 * Turns horizontal mouse drags on a UI handle into a volume value from 0 to 2 and sends it to
 * faders and audio sources. While dragging, Update reads the pointer position along the track into
 * sliderValue. UpdateHandlePosition then maps that value back onto the track, and ApplyVolume
 * sends it out. Start runs the same mapping once, so the handle matches the serialized value. A
 * value of 1 sits at the track centre.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class AudioSlider3D : MonoBehaviour
{
    [Header("Slider Elements")]
    public RectTransform handle;
    public RectTransform track;

    [Header("Audio Targets")]
    public System.Collections.Generic.List<VolumeFader> volumeFaders;
    public System.Collections.Generic.List<AudioSource> audioSources;

    [Header("Volume Settings")]
    [Range(0f, 2f)]
    public float sliderValue = 1f;

    /// <summary>
    /// Set only when a press starts over the handle and cleared on any release, so clicking
    /// elsewhere on the track does not move the slider.
    /// </summary>
    private bool dragging = false;

    void Start()
    {
        UpdateHandlePosition();

        if ((volumeFaders == null || volumeFaders.Count == 0) &&
            (audioSources == null || audioSources.Count == 0))
        {
            Debug.LogWarning("No VolumeFaders or AudioSources assigned!");
            // With no targets the handle is still placed, but no volume is applied.
            return;
        }

        ApplyVolume();
    }

    void Update()
    {
        if (dragging)
        {
            Vector2 localMousePos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(track, Input.mousePosition, null, out localMousePos);

            float halfWidth = track.rect.width / 2f;
            float clampedX = Mathf.Clamp(localMousePos.x, -halfWidth, halfWidth);

            // Maps the track's left edge, centre and right edge to 0, 1 and 2: with a 400-wide
            // track halfWidth is 200, so a pointer at local x 100 gives 100 / 200 + 1 = 1.5.
            sliderValue = ((clampedX / halfWidth) + 1f);

            UpdateHandlePosition();
            ApplyVolume();
        }

        // The press check comes after the drag block, so the value starts following the pointer on
        // the frame after the press.
        if (Input.GetMouseButtonDown(0))
        {
            if (RectTransformUtility.RectangleContainsScreenPoint(handle, Input.mousePosition))
            {
                dragging = true;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            dragging = false;
        }
    }

    void UpdateHandlePosition()
    {
        float halfWidth = track.rect.width / 2f;
        // Inverse of the mapping in Update: a value of 1.5 on a 400-wide track puts the handle at
        // (1.5 - 1) * 200 = 100.
        float handleX = (sliderValue - 1f) * halfWidth;
        handle.localPosition = new Vector3(handleX, handle.localPosition.y, handle.localPosition.z);
    }

    void ApplyVolume()
    {
        if (volumeFaders != null)
        {
            foreach (VolumeFader fader in volumeFaders)
            {
                if (fader != null)
                {
                    fader.SetSliderMultiplier(sliderValue);
                }
            }
        }

        if (audioSources != null)
        {
            foreach (AudioSource source in audioSources)
            {
                if (source != null)
                {
                    // Sources are capped at 1 while faders get the full 0 to 2 value, so the upper
                    // half of the slider changes only the faders.
                    source.volume = Mathf.Clamp(sliderValue, 0f, 1f);
                }
            }
        }
    }
}
