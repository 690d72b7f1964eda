/*
 * Runs a three-stage UI sequence. First, Update slides movingImage toward targetTransform. Once it
 * is within 0.1 units, a left click inside it hides it and shows envelopeObject. A later click
 * inside draggableChild starts MoveAllObjects, which blends draggableChild and three extra rect
 * transforms toward their targets on one shared timer, then fires onDragComplete. Three private
 * flags record the stage; each is set once and never cleared, so each stage runs only once per
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Collections;

public class EnvelopeMenu : MonoBehaviour
{
    [Header("UI Elements")]
    public RectTransform movingImage;
    public Transform targetTransform;
    public GameObject envelopeObject;
    public RectTransform draggableChild;
    public Transform dragTargetTransform;

    public RectTransform extraObject1;
    public RectTransform extraObject2;
    public RectTransform extraObject3;
    public Transform extraTarget1;
    public Transform extraTarget2;
    public Transform extraTarget3;

    [Header("Target Width & Height (Absolute)")]
    public Vector2 draggableChildTargetSize = new Vector2(800f, 1200f); // example absolute size
    public Vector2 extraObject3TargetSize = new Vector2(600f, 900f);     // only extraObject3 for width animation

    [Header("Animation Settings")]
    public float moveSpeed = 500f;
    public float stretchSpeed = 3f;

    /// <summary>
    /// Stage flags, checked in order: arrival, then envelope shown, then drag animation running.
    /// </summary>
    private bool hasArrived = false;
    private bool envelopeActive = false;
    private bool animationStarted = false;

    [Header("Events")]
    public UnityEvent onDragComplete;

    void Start()
    {
        if (envelopeObject != null)
            envelopeObject.SetActive(false);
    }

    void Update()
    {
        if (!hasArrived && movingImage != null)
        {
            // MoveTowards never overshoots. At 500 and 60 frames per second, each step is about
            // 8.3 units.
            movingImage.position = Vector3.MoveTowards(
                movingImage.position,
                targetTransform.position,
                moveSpeed * Time.deltaTime
            );

            // MoveTowards lands exactly on the target once it is within one step, so the threshold
            // trips on the arrival frame. The click check below runs in that same frame.
            if (Vector3.Distance(movingImage.position, targetTransform.position) < 0.1f)
            {
                hasArrived = true;
            }
        }

        // Needs a fresh left press whose screen point lies inside movingImage's rectangle.
        if (hasArrived && !envelopeActive &&
            Input.GetMouseButtonDown(0) &&
            RectTransformUtility.RectangleContainsScreenPoint(movingImage, Input.mousePosition))
        {
            movingImage.gameObject.SetActive(false);
            envelopeObject.SetActive(true);
            envelopeActive = true;
            // The click that opens the envelope does not also start the animation.
            return;
        }

        if (envelopeActive && !animationStarted &&
            Input.GetMouseButtonDown(0) &&
            RectTransformUtility.RectangleContainsScreenPoint(draggableChild, Input.mousePosition))
        {
            // Set before the coroutine starts, so further clicks on draggableChild cannot launch a
            // second, competing animation.
            animationStarted = true;
            StartCoroutine(MoveAllObjects());
        }
    }

    IEnumerator MoveAllObjects()
    {
        float t = 0f;

        // Start and target values are captured once. The blends below therefore run at a constant
        // rate between fixed endpoints, and later moves of the target transforms are ignored.
        Vector3 startPos = draggableChild.position;
        Quaternion startRot = draggableChild.rotation;
        Vector2 startSize = draggableChild.sizeDelta;

        Vector3 targetPos = dragTargetTransform.position;
        Quaternion targetRot = dragTargetTransform.rotation;
        Vector2 targetSize = draggableChildTargetSize;

        Vector3 e1_startPos = extraObject1.position;
        Vector3 e1_targetPos = extraTarget1.position;
        Quaternion e1_startRot = extraObject1.rotation;
        Quaternion e1_targetRot = extraTarget1.rotation;

        Vector3 e2_startPos = extraObject2.position;
        Vector3 e2_targetPos = extraTarget2.position;
        Quaternion e2_startRot = extraObject2.rotation;
        Quaternion e2_targetRot = extraTarget2.rotation;

        Vector3 e3_startPos = extraObject3.position;
        Vector3 e3_targetPos = extraTarget3.position;
        Quaternion e3_startRot = extraObject3.rotation;
        Quaternion e3_targetRot = extraTarget3.rotation;
        Vector2 e3_startSize = extraObject3.sizeDelta;
        Vector2 e3_targetSize = extraObject3TargetSize;

        // With stretchSpeed 3 at 60 frames per second, t grows by 0.05 a frame and ends after 20
        // frames. The final t may exceed 1, but these Lerp calls clamp it, so the last pose equals
        // the targets exactly.
        while (t < 1f)
        {
            t += Time.deltaTime * stretchSpeed;

            // Main draggable object
            draggableChild.position = Vector3.Lerp(startPos, targetPos, t);
            draggableChild.rotation = Quaternion.Lerp(startRot, targetRot, t);
            draggableChild.sizeDelta = Vector2.Lerp(startSize, targetSize, t);

            // Extra object 1
            extraObject1.position = Vector3.Lerp(e1_startPos, e1_targetPos, t);
            extraObject1.rotation = Quaternion.Lerp(e1_startRot, e1_targetRot, t);

            // Extra object 2
            extraObject2.position = Vector3.Lerp(e2_startPos, e2_targetPos, t);
            extraObject2.rotation = Quaternion.Lerp(e2_startRot, e2_targetRot, t);

            // Extra object 3 (position, rotation, and width only)
            extraObject3.position = Vector3.Lerp(e3_startPos, e3_targetPos, t);
            extraObject3.rotation = Quaternion.Lerp(e3_startRot, e3_targetRot, t);
            // Only draggableChild and extraObject3 change size; extraObject1 and extraObject2 just
            // move and rotate.
            extraObject3.sizeDelta = Vector2.Lerp(e3_startSize, e3_targetSize, t);

            yield return null;
        }

        // Runs on the frame after the final poses were written.
        onDragComplete?.Invoke();
    }
}
