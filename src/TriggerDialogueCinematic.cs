/*
 * Runs a cutscene when an object with a PlayerController enters this trigger. It saves the main
 * camera's pose, disables the assigned player script and starts CinematicSequence. The sequence
 * alternates typed dialogue lines, each of which waits for Space, with camera moves: an eased
 * glide, two instant snaps, and an eased return to the saved pose. It then hides the window,
 * re-enables the player script and raises onCinematicEnd. The triggered flag is never cleared, so
 * the scene plays at most once per component.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class TriggerDialogueCinematic : MonoBehaviour
{
    [Header("References")]
    public PlayerController playerController;
    public Camera mainCam;
    public GameObject dialogueWindow;
    public TextMeshProUGUI dialogueText;

    [Header("Camera Positions")]
    public Transform smoothMoveTarget;
    public Transform teleportTarget1;
    public Transform teleportTarget2;

    [Header("Dialogue")]
    [TextArea] public string line1;
    [TextArea] public string line2;
    [TextArea] public string line3;
    [TextArea] public string line4;
    [TextArea] public string line5;
    [TextArea] public string finalLine;

    [Header("Settings")]
    public float typingSpeed = 0.03f;
    public float smoothMoveSpeed = 3f;

    private bool triggered = false;
    /// <summary>
    /// Camera pose at trigger time; SmoothReturn brings the camera back to it, so the player
    /// resumes from the same view.
    /// </summary>
    private Vector3 camStartPos;
    private Quaternion camStartRot;

    [Header("Cinematic Events")]
    public UnityEvent onCinematicStart;
    public UnityEvent onCinematicEnd;

    void OnTriggerEnter(Collider other)
    {
        if (triggered) return;
        if (other.GetComponent<PlayerController>() == null) return;

        // Set first so that any later entry into the trigger is ignored.
        triggered = true;
        // The pose is saved before any step of the sequence moves the camera.
        camStartPos = mainCam.transform.position;
        camStartRot = mainCam.transform.rotation;

        // Disable player controller
        playerController.enabled = false;

        // Trigger onCinematicStart event
        onCinematicStart?.Invoke();

        StartCoroutine(CinematicSequence());
    }


    void Start()
    {
        // The window starts hidden; CinematicSequence shows it only for the length of the scene.
        if (dialogueWindow != null)
            dialogueWindow.SetActive(false);
    }

    IEnumerator CinematicSequence()
    {
        dialogueWindow.SetActive(true);

        // Each line blocks until its typing ends and Space is pressed, so camera moves happen only
        // between confirmed lines.
        yield return ShowLine(line1);
        yield return ShowLine(line2);

        // Move smoothly to point
        if (smoothMoveTarget != null)
            yield return SmoothMove(smoothMoveTarget);

        yield return ShowLine(line3);

        // Snap to teleport point 1
        if (teleportTarget1 != null)
            Snap(teleportTarget1);

        yield return ShowLine(line4);

        // Snap to teleport point 2
        if (teleportTarget2 != null)
            Snap(teleportTarget2);

        yield return ShowLine(line5);

        // Smooth return
        yield return SmoothReturn();

        yield return ShowLine(finalLine);

        dialogueWindow.SetActive(false);

        // Enable player controller back
        playerController.enabled = true;

        // Trigger onCinematicEnd event
        onCinematicEnd?.Invoke();
    }

    // Type out a line letter by letter, then wait for user input
    IEnumerator ShowLine(string text)
    {
        dialogueText.text = "";

        // Typing effect
        foreach (char c in text)
        {
            dialogueText.text += c;
            // WaitForSeconds uses scaled time, so typing stops while timeScale is zero. At 0.03, a
            // 100-character line takes about 3 s.
            yield return new WaitForSeconds(typingSpeed);
        }

        // Wait indefinitely until player presses SPACE
        while (!Input.GetKeyDown(KeyCode.Space))
        {
            // GetKeyDown is true only in the frame Space goes down, so holding the key counts as
            // one press.
            yield return null;
        }
    }

    IEnumerator SmoothMove(Transform t)
    {
        // Each frame covers Time.deltaTime × smoothMoveSpeed of the remaining gap, about 5% at
        // speed 3 and 60 fps, so the motion eases out but never lands exactly. The 0.05 cutoff
        // ends the loop, and Snap then sets the final position and rotation, since the loop tests
        // only position.
        while (Vector3.Distance(mainCam.transform.position, t.position) > 0.05f)
        {
            mainCam.transform.position = Vector3.Lerp(mainCam.transform.position, t.position, Time.deltaTime * smoothMoveSpeed);
            mainCam.transform.rotation = Quaternion.Slerp(mainCam.transform.rotation, t.rotation, Time.deltaTime * smoothMoveSpeed);
            yield return null;
        }

        Snap(t);
    }

    void Snap(Transform t)
    {
        mainCam.transform.SetPositionAndRotation(t.position, t.rotation);
    }

    IEnumerator SmoothReturn()
    {
        // Same easing and 0.05 cutoff as SmoothMove, but the target is the pose saved at trigger
        // time.
        while (Vector3.Distance(mainCam.transform.position, camStartPos) > 0.05f)
        {
            mainCam.transform.position = Vector3.Lerp(mainCam.transform.position, camStartPos, Time.deltaTime * smoothMoveSpeed);
            mainCam.transform.rotation = Quaternion.Slerp(mainCam.transform.rotation, camStartRot, Time.deltaTime * smoothMoveSpeed);
            yield return null;
        }

        mainCam.transform.SetPositionAndRotation(camStartPos, camStartRot);
    }
}
