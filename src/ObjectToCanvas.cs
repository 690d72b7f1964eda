using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Slides this UI element to a target, activates an object, then fades a panel to opaque and raises
/// OnFadeComplete.
/// </summary>
public class ObjectToCanvas : MonoBehaviour
{
    [Header("Movement Settings")]
    public Transform targetPosition;
    public float moveDuration = 1.5f;
    public AnimationCurve easeCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);

    [Header("Fade Settings")]
    public Image fadeImage; // The white panel
    public float fadeDuration = 1.5f;
    public UnityEvent OnFadeComplete; // Event that triggers after fade-in

    [Header("Object Activation")]
    public GameObject objectToActivate; // The object to activate when phone reaches target

    private RectTransform rectTransform;

    void Start()
    {
        // Requires a RectTransform on this object; movement uses its world position, so
        // targetPosition may be any Transform.
        rectTransform = GetComponent<RectTransform>();

        if (fadeImage != null)
        {
            Color color = fadeImage.color;
            // Only alpha is reset; the panel keeps its inspector RGB for the fade.
            color.a = 0f; // Start fully transparent
            fadeImage.color = color;
        }

        StartCoroutine(MoveToPosition());
    }

    IEnumerator MoveToPosition()
    {
        Vector3 startPos = rectTransform.position;
        Vector3 endPos = targetPosition.position;
        float t = 0f;

        while (t < moveDuration)
        {
            t += Time.deltaTime;
            // Can exceed 1 on the last frame; the snap after the loop sets the exact end point
            // whatever the curve returns there.
            float normalizedTime = t / moveDuration;
            float easedT = easeCurve.Evaluate(normalizedTime);

            rectTransform.position = Vector3.Lerp(startPos, endPos, easedT);
            yield return null;
        }

        rectTransform.position = endPos; // Ensure exact final position

        // Activate the object after reaching the target position
        if (objectToActivate != null)
        {
            objectToActivate.SetActive(true);
        }

        // Start fade-in after movement completes
        if (fadeImage != null)
        {
            // OnFadeComplete fires only once the fade ends, so listeners always see a fully opaque
            // panel.
            StartCoroutine(FadeInImage());
        }
        else
        {
            OnFadeComplete?.Invoke(); // Trigger event immediately if no fade is set
        }
    }

    IEnumerator FadeInImage()
    {
        float t = 0f;
        Color startColor = fadeImage.color;
        Color endColor = fadeImage.color;
        endColor.a = 1f; // Fully opaque

        while (t < fadeDuration)
        {
            t += Time.deltaTime;
            fadeImage.color = Color.Lerp(startColor, endColor, t / fadeDuration);
            yield return null;
        }

        fadeImage.color = endColor; // Ensure full opacity at the end
        OnFadeComplete?.Invoke(); // Trigger event
    }
}
