/*
 * Each frame, offsets the RectTransform's anchored position by a sine wave of amplitude swayAmount
 * on the chosen axes. With moveToTarget on, the base position eases toward targetPosition and the
 * sway is added on top. Both axes share one sine, so enabling both gives diagonal motion.
 */
using UnityEngine;

public class UISway : MonoBehaviour
{
    [Header("Sway Settings")]
    public float swayAmount = 10f;
    public float swaySpeed = 1f;
    public bool swayHorizontally = true;
    public bool swayVertically = false;

    [Header("Optional Movement Settings")]
    public bool moveToTarget = false;
    public float moveSpeed = 2f;
    public Vector2 targetPosition;

    private RectTransform rectTransform;
    private Vector2 initialPosition;
    private Vector2 unswayedPosition;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        initialPosition = rectTransform.anchoredPosition;
        // The eased base is kept separately so the sway offset never feeds back into the Lerp.
        unswayedPosition = initialPosition;
    }

    void Update()
    {
        float x = swayHorizontally ? Mathf.Sin(Time.time * swaySpeed) * swayAmount : 0f;
        float y = swayVertically ? Mathf.Sin(Time.time * swaySpeed) * swayAmount : 0f;

        Vector2 swayOffset = new Vector2(x, y);

        if (moveToTarget)
        {
            // Smoothly move toward the target position while also swaying
            unswayedPosition = Vector2.Lerp(unswayedPosition, targetPosition, moveSpeed * Time.deltaTime);
            rectTransform.anchoredPosition = unswayedPosition + swayOffset;
        }
        else
        {
            // Just sway around the initial position
            rectTransform.anchoredPosition = initialPosition + swayOffset;
        }
    }
}
