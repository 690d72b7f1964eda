/*
 * Opens and closes a door by easing its local rotation toward an open or closed target each frame,
 * with a sound and an event on each change. The player toggles the door with E while inside the
 * trigger, and leaving the trigger closes it. Other objects can call OpenDoor, CloseDoor or
 * ToggleDoorExternal. After LastOpen is called, the next opening fires onLastOpen instead of
 * onOpen, and only once the door is within a degree of fully open.
 */
using UnityEngine;
using UnityEngine.Events;

public class DoorInteraction : MonoBehaviour
{
    public GameObject interactUI;
    public GameObject door;
    public Vector3 openRotation;
    public Vector3 closedRotation;
    public float openSpeed = 2f;

    [Header("Events")]
    public UnityEvent onOpen;
    public UnityEvent onClose;
    public UnityEvent onLastOpen;

    [Header("Audio")]
    public AudioSource doorAudio;
    public AudioClip openSound;
    public AudioClip closeSound;

    [Header("Optional Object to Toggle")]
    public GameObject objectToToggle;

    private bool isPlayerNearby = false;
    private bool isDoorOpen = false;
    private bool isLastOpenMode = false;
    private bool waitingForLastOpenTrigger = false;
    /// <summary>
    /// The rotation Update eases toward; changed only when the door is opened or closed.
    /// </summary>
    private Quaternion targetRotation;

    void Start()
    {
        // The door is snapped shut whatever its pose in the scene, and the target matches that
        // pose, so it stays still until first toggled.
        door.transform.localEulerAngles = closedRotation;
        targetRotation = door.transform.localRotation;
        interactUI.SetActive(false);

        if (doorAudio == null)
            doorAudio = door.GetComponent<AudioSource>();

        if (objectToToggle != null)
            objectToToggle.SetActive(true);
    }

    void Update()
    {
        // Each frame covers a fraction of the remaining angle: at openSpeed 2 and 60 frames a
        // second, about 3.3%. The door approaches the target without landing on it exactly, hence
        // the one-degree tolerance below.
        door.transform.localRotation = Quaternion.Lerp(door.transform.localRotation, targetRotation, Time.deltaTime * openSpeed);

        if (waitingForLastOpenTrigger && Quaternion.Angle(door.transform.localRotation, Quaternion.Euler(openRotation)) < 1f)
        {
            waitingForLastOpenTrigger = false;
            isLastOpenMode = false;
            onLastOpen?.Invoke();
        }

        if (isPlayerNearby && Input.GetKeyDown(KeyCode.E))
        {
            ToggleDoor();
        }
    }

    void ToggleDoor()
    {
        if (!isDoorOpen)
        {
            isDoorOpen = true;
            targetRotation = Quaternion.Euler(openRotation);

            if (doorAudio != null && openSound != null)
                doorAudio.PlayOneShot(openSound);

            if (isLastOpenMode)
            {
                waitingForLastOpenTrigger = true;
            }
            else
            {
                onOpen?.Invoke();
            }
        }
        else
        {
            CloseDoor();
        }
    }

    public void OpenDoor()
    {
        if (!isDoorOpen)
        {
            ToggleDoor();
        }
    }

    public void CloseDoor()
    {
        if (isDoorOpen)
        {
            isDoorOpen = false;
            // Closing before the door is fully open cancels a pending onLastOpen but leaves
            // last-open mode on, so the next opening waits again.
            waitingForLastOpenTrigger = false;
            targetRotation = Quaternion.Euler(closedRotation);

            if (doorAudio != null && closeSound != null)
                doorAudio.PlayOneShot(closeSound);

            onClose?.Invoke();
        }
    }

    public void ToggleDoorExternal()
    {
        ToggleDoor();
    }

    public void LastOpen()
    {
        isLastOpenMode = true;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            interactUI.SetActive(true);
            isPlayerNearby = true;

            // The optional object is hidden while the player is inside the trigger and shown again
            // on exit.
            if (objectToToggle != null)
                objectToToggle.SetActive(false);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            interactUI.SetActive(false);
            isPlayerNearby = false;

            if (objectToToggle != null)
                objectToToggle.SetActive(true);

            // onClose fires here only when the door was open.
            CloseDoor();
        }
    }
}
