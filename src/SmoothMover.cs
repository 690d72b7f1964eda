using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves at a fixed speed toward the target after StartMoving and raises onArrived once on arrival.
/// </summary>
public class SmoothMover : MonoBehaviour
{
    [Header("Movement Settings")]
    public Transform targetPosition; // Assign the target position in Inspector
    public float moveSpeed = 3f; // Adjust speed in Inspector
    public float stoppingDistance = 0.05f;

    [Header("Events")]
    public UnityEvent onArrived; // Event to trigger when object reaches target

    private bool isMoving = false;

    void Update()
    {
        if (isMoving && targetPosition != null)
        {
            // Move object WITHOUT smoothing
            transform.position = Vector3.MoveTowards(transform.position, targetPosition.position, moveSpeed * Time.deltaTime);

            // Stop movement when close enough
            if (Vector3.Distance(transform.position, targetPosition.position) <= stoppingDistance)
            {
                // Cleared before the event, so a listener may call StartMoving again.
                isMoving = false;
                onArrived.Invoke(); // Trigger event when movement completes
            }
        }
    }

    public void StartMoving()
    {
        Debug.Log("StartMoving() called!");
        isMoving = true;
    }
}
