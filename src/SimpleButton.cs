using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;

[RequireComponent(typeof(RectTransform))]
public class SimpleButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [Header("Button Settings")]
    public UnityEvent onClick;

    [Header("Hover Shake Target")]
    public Transform shakeTarget; // Assign the object to shake (can be the same as RectTransform if needed)

    public float shakeAmount = 5f;
    public float shakeDuration = 0.2f;

    [Header("Hover Activation")]
    public GameObject activateOnHover;   // Object to activate on hover
    public GameObject deactivateOnHover; // Object to deactivate on hover

    private Vector3 originalPos;
    private bool isShaking = false;

    void Awake()
    {
        if (shakeTarget != null)
        {
            // Rest position is captured once; a layout that moves shakeTarget later gets snapped
            // back to this old position.
            originalPos = shakeTarget.localPosition;
        }
    }

    /// <summary>
    /// Clicks come through the EventSystem, so a UI element covering this one takes them instead.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        onClick?.Invoke();
    }

    // Works with EventTrigger or IPointerEnterHandler
    public void OnPointerEnter(PointerEventData eventData)
    {
        // isShaking stops re-entry from starting overlapping shakes that would fight over the
        // position.
        if (!isShaking && shakeTarget != null)
        {
            StartCoroutine(ShakeCoroutine());
        }

        // Activate/Deactivate objects on pointer enter
        if (activateOnHover != null)
            activateOnHover.SetActive(true);
        if (deactivateOnHover != null)
            deactivateOnHover.SetActive(false);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Reset shake target position
        if (shakeTarget != null)
        {
            // Also cuts a running shake short visually; the coroutine keeps jittering until
            // shakeDuration ends, then resets again.
            shakeTarget.localPosition = originalPos;
        }

        // Activate/Deactivate objects on pointer exit
        if (activateOnHover != null)
            activateOnHover.SetActive(false);
        if (deactivateOnHover != null)
            deactivateOnHover.SetActive(true);
    }

    IEnumerator ShakeCoroutine()
    {
        isShaking = true;
        float elapsed = 0f;

        while (elapsed < shakeDuration)
        {
            float x = Random.Range(-shakeAmount, shakeAmount);
            float y = Random.Range(-shakeAmount, shakeAmount);
            shakeTarget.localPosition = originalPos + new Vector3(x, y, 0f);

            elapsed += Time.deltaTime;
            yield return null;
        }

        // Reset position after shaking
        shakeTarget.localPosition = originalPos;
        isShaking = false;
    }
}
