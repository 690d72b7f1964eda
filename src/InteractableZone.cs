/*
 * Acts as a trigger zone. When a Player-tagged collider enters, it shows popupUI and objectToShow
 * and hides objectsToDisableOnEnter. Pressing E inside runs EnterFightRoutine: it disables player
 * movement, saves the camera pose, eases the camera to fightCameraPosition, fires onCameraArrived
 * and turns off the Billboard on objectToShow. ExitFight reverses this: it re-enables the
 * Billboard, eases the camera back to the saved pose, restores movement and the exit objects, and
 * fires onExitFight. The pose is saved only on entry, so ExitFight depends on an earlier entry.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class InteractableZone : MonoBehaviour
{
    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip cameraMoveSound;

    [Header("UI & Objects")]
    public GameObject popupUI;
    public GameObject objectToShow;

    [Header("Camera & Player")]
    public Transform fightCameraPosition;
    public Camera mainCamera;
    public MonoBehaviour playerMovement;

    [Header("Disable/Enable Objects")]
    public List<GameObject> objectsToDisableOnEnter = new List<GameObject>();
    public List<GameObject> objectsToEnableOnExit = new List<GameObject>();

    [Header("Events")]
    public UnityEvent onCameraArrived;
    public UnityEvent onExitFight;

    /// <summary>
    /// A per-frame blend factor, not a distance per second.
    /// </summary>
    public float cameraMoveSpeed = 3f;

    private bool isPlayerInside = false;
    /// <summary>
    /// Set when entry begins and cleared only at the end of ExitFightRoutine, so E cannot restart
    /// entry during a fight.
    /// </summary>
    private bool inFight = false;

    private Vector3 originalCameraPosition;
    private Quaternion originalCameraRotation;

    void Start()
    {
        if (popupUI != null)
            popupUI.SetActive(false);
        if (objectToShow != null)
            objectToShow.SetActive(false);
    }

    void Update()
    {
        if (isPlayerInside && Input.GetKeyDown(KeyCode.E) && !inFight)
        {
            StartCoroutine(EnterFightRoutine());
        }
    }

    IEnumerator EnterFightRoutine()
    {
        inFight = true;
        popupUI?.SetActive(false);

        if (playerMovement != null)
            playerMovement.enabled = false;

        // Saved before any movement, so the exit routine returns to the pre-fight pose.
        originalCameraPosition = mainCamera.transform.position;
        originalCameraRotation = mainCamera.transform.rotation;

        if (audioSource != null && cameraMoveSound != null)
            audioSource.PlayOneShot(cameraMoveSound);

        // Each frame covers a fixed share of the remaining distance: at speed 3 and 60 frames per
        // second, about 5%. The motion eases out and never lands exactly, hence the 0.02 cutoff.
        // Only position is tested, so rotation may still differ slightly when the loop ends.
        while (Vector3.Distance(mainCamera.transform.position, fightCameraPosition.position) > 0.02f)
        {
            mainCamera.transform.position = Vector3.Lerp(
                mainCamera.transform.position,
                fightCameraPosition.position,
                Time.deltaTime * cameraMoveSpeed
            );

            mainCamera.transform.rotation = Quaternion.Slerp(
                mainCamera.transform.rotation,
                fightCameraPosition.rotation,
                Time.deltaTime * cameraMoveSpeed
            );

            yield return null;
        }

        // Fires once the camera is close enough, before the Billboard is turned off.
        onCameraArrived?.Invoke();

        // Disable Billboard on the fight object
        Billboard billboard = objectToShow?.GetComponent<Billboard>();
        if (billboard != null)
        {
            billboard.enableBillboard = false;
        }
    }

    public void ExitFight()
    {
        StartCoroutine(ExitFightRoutine());
    }

    /// <summary>
    /// Public so callers can start it as their own coroutine as well as through ExitFight.
    /// </summary>
    public IEnumerator ExitFightRoutine()
    {
        // Enable Billboard back
        Billboard billboard = objectToShow?.GetComponent<Billboard>();
        if (billboard != null)
        {
            billboard.enableBillboard = true;
        }

        // Uses the same easing and cutoff as entry, toward the pose saved at entry.
        while (Vector3.Distance(mainCamera.transform.position, originalCameraPosition) > 0.02f)
        {
            mainCamera.transform.position = Vector3.Lerp(
                mainCamera.transform.position,
                originalCameraPosition,
                Time.deltaTime * cameraMoveSpeed
            );

            mainCamera.transform.rotation = Quaternion.Slerp(
                mainCamera.transform.rotation,
                originalCameraRotation,
                Time.deltaTime * cameraMoveSpeed
            );

            yield return null;
        }

        if (playerMovement != null)
            playerMovement.enabled = true;

        inFight = false;
        // Shows the prompt again, since the player may still be standing in the zone.
        popupUI?.SetActive(true);
        objectToShow?.SetActive(false);

        foreach (var obj in objectsToEnableOnExit)
        {
            if (obj != null)
                obj.SetActive(true);
        }

        onExitFight?.Invoke();
    }

    /// <summary>
    /// Reactivates both lists without changing the fight state or the camera.
    /// </summary>
    public void EnableDisabledObjects()
    {
        foreach (var obj in objectsToDisableOnEnter)
        {
            if (obj != null)
                obj.SetActive(true);
        }

        foreach (var obj in objectsToEnableOnExit)
        {
            if (obj != null)
                obj.SetActive(true);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerInside = true;
            popupUI?.SetActive(true);
            objectToShow?.SetActive(true);

            // These stay hidden until EnableDisabledObjects is called; leaving the zone does not
            // restore them.
            foreach (var obj in objectsToDisableOnEnter)
            {
                if (obj != null)
                    obj.SetActive(false);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            isPlayerInside = false;
            popupUI?.SetActive(false);
            objectToShow?.SetActive(false);

            foreach (var obj in objectsToEnableOnExit)
            {
                if (obj != null)
                    obj.SetActive(true);
            }

            // Leaving mid-fight only fires onExitFight here. It does not move the camera, restore
            // movement or clear inFight.
            if (inFight)
            {
                onExitFight?.Invoke();
            }
        }
    }
}
