/*
 * Turns an object about its local Z axis to face the camera, on top of a fixed base rotation. It
 * can also bob the object and one child on sine waves, and glide it between points. Start captures
 * the base rotation, the base position and the child's rest position, and LateUpdate rebuilds
 * rotation and position from them every frame. The movement coroutines change only basePosition,
 * and at most one of them runs at a time through movementRoutine. transform.position is written
 * only in the bobbing branch, so a move shows only while enableBillboard and enableBobbing are
 * both on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Billboard : MonoBehaviour
{
    [Header("General Settings")]
    public Camera mainCamera;
    public bool enableBillboard = true;

    [Header("Parent Bobbing")]
    public bool enableBobbing = false;
    [Range(0f, 0.5f)] public float bobAmplitude = 0.1f;
    [Range(0f, 5f)] public float bobFrequency = 1f;

    [Header("Child Bobbing")]
    public Transform childToBob;
    public bool enableChildBobbing = false;
    [Range(0f, 0.1f)] public float childBobAmplitude = 0.02f;
    [Range(0f, 0.05f)] public float childSwayAmplitude = 0.01f;
    [Range(0f, 5f)] public float childBobFrequency = 1f;
    [Range(0f, 2f)] public float childPhaseOffset = 0.5f;

    [Header("Base Rotation")]
    public Vector3 baseRotationEuler = new Vector3(-88.19f, 5.971f, 0f);

    [Header("Smooth Movement Settings")]
    [Tooltip("Duration of movement when calling MoveToTarget()")]
    public float moveDuration = 2f;

    [Tooltip("Target transform to move toward. Optional.")]
    public Transform moveTarget;

    [Header("Events")]
    public UnityEvent onArrive;

    [Header("Multiple Move Targets")]
    public Transform[] moveTargets;

    public float[] moveDurations;

    private int currentTargetIndex = 0;

    private Quaternion baseRotation;
    private Vector3 basePosition;
    private Vector3 childInitialPosition;
    private Coroutine movementRoutine;

    void Start()
    {
        if (mainCamera == null)
            mainCamera = Camera.main;

        baseRotation = Quaternion.Euler(baseRotationEuler);
        basePosition = transform.position;

        if (childToBob != null)
            childInitialPosition = childToBob.localPosition;
    }

    void LateUpdate()
    {
        if (!Application.isPlaying) return;
        if (!enableBillboard) return;

        Vector3 directionToCamera = mainCamera.transform.position - transform.position;
        // Atan2(x, z) is the camera's heading around world Y, 0 along +Z, and the added 180 turns
        // the object's face toward it; a camera straight along +X gives 90 + 180 = 270.
        float yAngle = Mathf.Atan2(directionToCamera.x, directionToCamera.z) * Mathf.Rad2Deg + 180;

        // Multiplying on the right applies the heading about the object's own Z axis as tilted by
        // the base rotation.
        transform.rotation = baseRotation * Quaternion.Euler(0, 0, yAngle);

        if (enableBobbing)
        {
            // One full cycle every 1 / bobFrequency seconds; at frequency 1 and amplitude 0.1 the
            // object swings 0.1 above and below basePosition.
            float bobOffset = Mathf.Sin(Time.time * bobFrequency * Mathf.PI * 2) * bobAmplitude;
            // Bobbing is always measured from basePosition, so movement routines move
            // basePosition rather than the transform, or the two would fight each frame.
            transform.position = basePosition + new Vector3(0, bobOffset, 0);
        }

        if (enableChildBobbing && childToBob != null)
        {
            float childBobOffset = Mathf.Sin((Time.time + childPhaseOffset) * childBobFrequency * Mathf.PI * 2) * childBobAmplitude;
            // The sway is shifted one second from the bob: at frequency 0.25 that is a quarter
            // cycle and the child traces an ellipse, at frequency 1 a whole cycle and it moves
            // along a straight diagonal.
            float childSwayOffset = Mathf.Sin((Time.time + childPhaseOffset + 1f) * childBobFrequency * Mathf.PI * 2) * childSwayAmplitude;

            // Offsets are taken from the rest position each frame, so they never build up.
            childToBob.localPosition = childInitialPosition + new Vector3(childSwayOffset, childBobOffset, 0f);
        }
    }

    public void MoveThroughTargets()
    {
        if (moveTargets == null || moveTargets.Length == 0)
        {
            Debug.LogWarning("Billboard: No move targets assigned!");
            return;
        }

        if (movementRoutine != null)
            StopCoroutine(movementRoutine);

        movementRoutine = StartCoroutine(MoveThroughTargetsRoutine());
    }

    IEnumerator MoveThroughTargetsRoutine()
    {
        for (int i = 0; i < moveTargets.Length; i++)
        {
            currentTargetIndex = i;

            Vector3 targetPos = moveTargets[i].position;
            // A leg uses its own entry in moveDurations when there is one: with three targets and
            // moveDurations of {1, 2}, the third leg takes moveDuration.
            float duration = (moveDurations != null && moveDurations.Length > i) ? moveDurations[i] : moveDuration;

            // Each leg starts from wherever the previous one ended, since basePosition carries
            // over.
            Vector3 startPos = basePosition;
            float time = 0f;

            // A duration of zero or less skips the loop and snaps basePosition to the target at
            // once.
            while (time < duration)
            {
                time += Time.deltaTime;
                // SmoothStep eases in and out and clamps its input, so time / duration passing 1
                // on the last frame still gives 1.
                float t = Mathf.SmoothStep(0f, 1f, time / duration);
                basePosition = Vector3.Lerp(startPos, targetPos, t);
                yield return null;
            }

            basePosition = targetPos;

            // Fires after every target on the route, not only the last.
            onArrive?.Invoke();
        }

        movementRoutine = null;
    }

    public void ForceDisable()
    {
        enableBillboard = false;
        enableBobbing = false;
        enableChildBobbing = false;

        // Returns to the base rotation without the camera heading. Position stays where the last
        // bob left it, because LateUpdate stops writing once enableBillboard is false.
        transform.rotation = baseRotation;

        if (childToBob != null)
            childToBob.localPosition = childInitialPosition;

        if (movementRoutine != null)
            StopCoroutine(movementRoutine);

        movementRoutine = null;
    }

    public void ForceEnable()
    {
        enableBillboard = true;
        enableBobbing = true;
        // Child bobbing comes back only when there is a child to move.
        enableChildBobbing = (childToBob != null);
    }

    public void MoveToTarget()
    {
        if (moveTarget != null)
        {
            MoveTo(moveTarget.position, moveDuration);
        }
        else
        {
            Debug.LogWarning("Billboard: MoveToTarget() called, but 'moveTarget' is not assigned!");
        }
    }

    public void MoveTo(Vector3 targetPosition, float duration)
    {
        if (movementRoutine != null)
            StopCoroutine(movementRoutine);

        // Shares movementRoutine with MoveThroughTargets, so a single move cancels a running route
        // too.
        movementRoutine = StartCoroutine(MoveToRoutine(targetPosition, duration));
    }

    IEnumerator MoveToRoutine(Vector3 target, float duration)
    {
        Vector3 start = basePosition;
        float time = 0f;

        while (time < duration)
        {
            time += Time.deltaTime;
            float t = Mathf.SmoothStep(0f, 1f, time / duration);
            basePosition = Vector3.Lerp(start, target, t);
            yield return null;
        }

        basePosition = target;

        // Cleared before onArrive, so a listener that calls MoveTo from the event keeps its new
        // routine in movementRoutine instead of having it cleared afterwards.
        movementRoutine = null;

        onArrive?.Invoke();
    }
}
