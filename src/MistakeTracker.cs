/*
 * Counts calls to PlayerMadeMistake and plays a sound on each one. The count picks the response:
 * the first and second mistakes swap object sets, the third and fourth invoke events, and later
 * ones only log. ResetMistakes returns the count to zero, so the next mistake gets the first
 * response again.
 */
using UnityEngine;
using UnityEngine.Events;

public class MistakeTracker : MonoBehaviour
{
    [Header("Audio")]
    public AudioSource audioSource;          // Assign in Inspector
    public AudioClip mistakeSound;          // Your sad sound

    [Header("First Mistake Objects")]
    public GameObject[] deactivateOnFirstMistake;
    public GameObject[] activateOnFirstMistake;

    [Header("Second Mistake Objects")]
    public GameObject[] deactivateOnSecondMistake;
    public GameObject[] activateOnSecondMistake;

    [Header("Third Mistake Event")]
    public UnityEvent onThirdMistake;

    [Header("Fourth Mistake Event (Optional)")]
    public UnityEvent onFourthMistake;

    private int mistakeCount = 0;

    public void PlayerMadeMistake()
    {
        // Incremented before the switch, so the first call lands in case 1.
        mistakeCount++;

        Debug.Log($"Player made mistake #{mistakeCount}");

        // Play sad sound
        if (audioSource != null && mistakeSound != null)
        {
            audioSource.PlayOneShot(mistakeSound);
        }

        switch (mistakeCount)
        {
            case 1:
                SwapObjects(deactivateOnFirstMistake, activateOnFirstMistake);
                break;
            case 2:
                SwapObjects(deactivateOnSecondMistake, activateOnSecondMistake);
                break;
            case 3:
                Debug.Log("Third mistake event triggered!");
                onThirdMistake?.Invoke();
                break;
            case 4:
                Debug.Log("Fourth mistake event triggered!");
                onFourthMistake?.Invoke();
                break;
            // Past four, the sound still plays but no objects or events change.
            default:
                Debug.Log("More than 4 mistakes!");
                break;
        }
    }

    /// <summary>
    /// Deactivation runs first, so an object listed in both arrays ends up active. Null arrays and
    /// null entries are skipped.
    /// </summary>
    private void SwapObjects(GameObject[] deactivate, GameObject[] activate)
    {
        if (deactivate != null)
        {
            foreach (var obj in deactivate)
            {
                if (obj != null)
                    obj.SetActive(false);
            }
        }

        if (activate != null)
        {
            foreach (var obj in activate)
            {
                if (obj != null)
                    obj.SetActive(true);
            }
        }
    }

    // Optional: Reset mistakes counter
    public void ResetMistakes()
    {
        mistakeCount = 0;
        Debug.Log("Mistakes reset.");
    }
}
