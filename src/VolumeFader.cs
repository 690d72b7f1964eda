using UnityEngine;

/// <summary>
/// Fades a base volume over time, kept apart from a user slider factor; the output is base ×
/// slider.
/// </summary>
public class VolumeFader : MonoBehaviour
{
    public AudioSource audioSource; // Assign in Inspector

    public float fadeDuration = 5.0f;

    private float baseVolume = 1f;       // Expected volume before slider modification
    private float sliderMultiplier = 1f; // Factor from settings slider
    private float targetBaseVolume;      // Final volume before slider multiplier
    private float fadeSpeed;             // Base volume per second, set when a fade starts
    private bool isFading = false;

    void Start()
    {
        if (!audioSource)
        {
            audioSource = GetComponent<AudioSource>();
        }

        // Base is taken from the inspector volume, so the slider scales whatever the scene set.
        baseVolume = audioSource.volume; // Store initial volume as base
        UpdateFinalVolume();
    }

    void Update()
    {
        if (!isFading) return;

        // Move baseVolume toward targetBaseVolume smoothly
        baseVolume = Mathf.MoveTowards(baseVolume, targetBaseVolume, fadeSpeed * Time.deltaTime);

        // Clamp to target volume
        if (Mathf.Approximately(baseVolume, targetBaseVolume))
        {
            baseVolume = targetBaseVolume;
            isFading = false;
        }

        UpdateFinalVolume();
    }

    // Fades to a new target volume
    public void StartFade(float newTargetBaseVolume)
    {
        targetBaseVolume = newTargetBaseVolume;
        // Calculate fade speed based on distance and duration
        fadeSpeed = Mathf.Abs(baseVolume - targetBaseVolume) / fadeDuration;
        isFading = true;
    }
    public void SetSliderMultiplier(float value)
    {
        // Changes apply at once, even in the middle of a fade, since the fade works only on the
        // base volume.
        sliderMultiplier = value;
        UpdateFinalVolume();
    }

    void UpdateFinalVolume()
    {
        audioSource.volume = baseVolume * sliderMultiplier;
    }
}
