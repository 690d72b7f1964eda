using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Swaps objects while a key is held: the original is hidden and the swapped one shown, then
/// restored on release, with optional audio for each mapping.
/// </summary>
public class ObjectSwapOnKeyHold : MonoBehaviour
{
    [System.Serializable]
    public class SwapMapping
    {
        public string keyString;           // e.g. "E"
        public bool requiresShift;         // If true, need LeftShift or RightShift + keyString
        public GameObject originalObj;
        public GameObject swappedObj;

        [Header("Audio")]
        [Tooltip("AudioClip that plays when this swap is active.")]
        public AudioClip soundClip;
        public bool loopSound;

        [Tooltip("Assign the AudioSource that this swap should use.")]
        public AudioSource audioSource;

        /// <summary>
        /// Filled in Start from keyString, case-insensitively; stays None when parsing fails, and
        /// Update then skips the mapping.
        /// </summary>
        [HideInInspector] public KeyCode key; // The parsed KeyCode from the string
        /// <summary>
        /// Edge flag so the swap and its sound fire once per press rather than every frame the key
        /// is held.
        /// </summary>
        [HideInInspector] public bool isActive;
        public float volume = 1f;  // Let it be set in the inspector
    }

    public SwapMapping[] swaps;

    [Header("Pause Behavior")]
    public bool obeyPause = true;   // If true, do nothing when Time.timeScale == 0

    private void Start()
    {
        foreach (var map in swaps)
        {
            // Parse the string into a KeyCode
            if (!System.Enum.TryParse<KeyCode>(map.keyString, true, out map.key))
            {
                // A bad string only disables this mapping; the rest keep working.
                Debug.LogError($"Invalid key string: {map.keyString}. Using None.");
                // Fallback: no key
                map.key = KeyCode.None;
            }

            // Default states
            if (map.originalObj) map.originalObj.SetActive(true);
            if (map.swappedObj) map.swappedObj.SetActive(false);

            // Basic AudioSource checks
            if (map.soundClip && map.audioSource == null)
            {
                Debug.LogWarning($"Swap {map.keyString} has a sound but no AudioSource assigned!");
            }
            else if (map.audioSource != null)
            {
                // The source is driven only by the swap, so it must not start on its own; loop is
                // fixed here from loopSound.
                map.audioSource.playOnAwake = false;
                map.audioSource.loop = map.loopSound;
            }
        }
    }

    private void Update()
    {
        // If obeyPause is on & game is paused, skip
        if (obeyPause && Time.timeScale == 0f)
        {
            return;
        }

        bool shiftPressed = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

        foreach (var map in swaps)
        {
            if (map.key == KeyCode.None) continue; // skip invalid

            // Shift state is read once per frame and shared by every mapping, so "E" and "Shift+E"
            // can be told apart without a second key check.
            bool isKeyHeld = Input.GetKey(map.key);

            // logic: if requiresShift == true => require shift to be pressed
            // else => require shift NOT pressed
            bool shouldSwap = map.requiresShift ? (isKeyHeld && shiftPressed)
                                                : (isKeyHeld && !shiftPressed);

            // exception: if map.key == LeftShift or RightShift, 
            // we just check if that key is pressed, ignoring the other logic
            if (map.key == KeyCode.LeftShift || map.key == KeyCode.RightShift)
            {
                // A Shift key mapping would always have shift pressed, so the shift rule would
                // either always or never hold; the key itself decides instead.
                shouldSwap = isKeyHeld;
            }

            if (shouldSwap)
            {
                if (!map.isActive)
                {
                    // turn OFF original, turn ON swapped
                    if (map.originalObj) map.originalObj.SetActive(false);
                    if (map.swappedObj) map.swappedObj.SetActive(true);

                    // Audio
                    if (map.audioSource && map.soundClip)
                    {
                        // Looping sounds go through clip/Play so Stop can cut them on release;
                        // one-shots are left to finish on their own.
                        if (map.loopSound)
                        {
                            map.audioSource.clip = map.soundClip;
                            map.audioSource.volume = map.volume;
                            map.audioSource.Play();
                        }
                        else
                        {
                            map.audioSource.PlayOneShot(map.soundClip, map.volume);
                        }
                    }

                    map.isActive = true;
                }
            }
            else
            {
                if (map.isActive)
                {
                    // revert
                    if (map.originalObj) map.originalObj.SetActive(true);
                    if (map.swappedObj) map.swappedObj.SetActive(false);

                    // Only looping audio is stopped; a one-shot keeps playing after the key is
                    // released.
                    if (map.audioSource && map.loopSound)
                    {
                        map.audioSource.Stop();
                    }

                    map.isActive = false;
                }
            }
        }
    }
}
