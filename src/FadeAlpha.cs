/*
 * Fades this object's Image from fully opaque to transparent over fadeDuration. Independently, and
 * optionally, it moves objectToMove from its starting position to targetTransform over
 * moveDuration. Both start on the first frame, each with its own timer and done flag, fire their
 * own event once, and never restart.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class FadeAlpha : MonoBehaviour
{
    [Header("Fade Settings")]
    public float fadeDuration = 1f;
    public float moveDuration = 1f;
    public UnityEvent onFadeComplete;

    [Header("Move Settings (Optional)")]
    public Transform objectToMove;
    public Transform targetTransform;
    public UnityEvent onMoveComplete;

    private Image img;
    private float fadeTimer = 0f;
    private float moveTimer = 0f;
    private bool fadeDone = false;
    private bool moveDone = false;
    private Vector3 startPos;

    void Start()
    {
        img = GetComponent<Image>();
        if (img == null)
        {
            Debug.LogError("FadeAlpha requires an Image component!");
            // Disabling the component stops Update, so HandleFade never touches a null Image.
            enabled = false;
            return;
        }

        // Ensure fully opaque at start
        Color c = img.color;
        c.a = 1f;
        img.color = c;

        // The start point is read once here. targetTransform is read every frame, so a moving
        // target is followed.
        if (objectToMove != null)
            startPos = objectToMove.position;
    }

    void Update()
    {
        HandleFade();
        HandleMove();
    }

    void HandleFade()
    {
        if (fadeDone) return;

        fadeTimer += Time.deltaTime;
        // Mathf.Lerp clamps, so alpha stays at exactly 0 once fadeTimer reaches fadeDuration. With
        // a duration of 1, alpha is 0.5 at half a second.
        float alpha = Mathf.Lerp(1f, 0f, fadeTimer / fadeDuration);

        Color c = img.color;
        c.a = alpha;
        img.color = c;

        if (alpha <= 0f)
        {
            fadeDone = true;
            onFadeComplete?.Invoke();
        }
    }

    void HandleMove()
    {
        if (moveDone || objectToMove == null) return;

        moveTimer += Time.deltaTime;
        // The clamp lets t reach exactly 1, which triggers the completion branch below.
        float t = Mathf.Clamp01(moveTimer / moveDuration);

        // Smoothly move to target
        objectToMove.position = Vector3.Lerp(startPos, targetTransform.position, t);

        if (t >= 1f)
        {
            moveDone = true;
            onMoveComplete?.Invoke();
        }
    }
}
