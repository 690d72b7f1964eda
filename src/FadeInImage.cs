/*
 * When StartFade is called, sets imageToFade fully transparent and raises its alpha linearly to 1
 * over fadeDuration, then fires onFadeComplete. Calling StartFade again stops the running fade and
 * restarts from transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class FadeInImage : MonoBehaviour
{
    [Header("UI Image to fade")]
    public Image imageToFade;

    [Header("Fade settings")]
    public float fadeDuration = 2f;

    [Header("Pause Behavior")]
    [Tooltip("If true, the fade will pause when the game is paused.")]
    public bool obeyPause = true;

    [Header("Event after fade")]
    public UnityEvent onFadeComplete;

    private Coroutine fadeCoroutine;

    public void StartFade()
    {
        // Without the stop, two coroutines would write alpha in the same frames.
        if (fadeCoroutine != null)
            StopCoroutine(fadeCoroutine);

        fadeCoroutine = StartCoroutine(FadeInCoroutine());
    }

    private IEnumerator FadeInCoroutine()
    {
        if (imageToFade == null)
            yield break;

        Color c = imageToFade.color;
        c.a = 0f;
        imageToFade.color = c;

        float elapsedTime = 0f;

        while (elapsedTime < fadeDuration)
        {
            // Time.deltaTime is 0 while timeScale is 0, so the fade stalls during a pause.
            // Unscaled time keeps it running.
            float deltaTime = obeyPause ? Time.deltaTime : Time.unscaledDeltaTime;
            elapsedTime += deltaTime;
            c.a = Mathf.Clamp01(elapsedTime / fadeDuration);
            imageToFade.color = c;
            yield return null;
        }

        // Also covers a fadeDuration of 0 or less, where the loop never runs.
        c.a = 1f;
        imageToFade.color = c;

        onFadeComplete?.Invoke();
    }
}
