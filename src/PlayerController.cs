/*
 * First-person controller driven by Update, which does nothing while Time.timeScale is zero and
 * otherwise runs movement, mouse look, head bob and footsteps in that order. HandleMovement writes
 * currentVelocity, which head bob and footsteps read later in the same frame. The trigger
 * callbacks play one random environment clip each time the player enters a registered collider,
 * and triggeredColliders remembers that collider until the player leaves it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerController : MonoBehaviour
{
    [Header("Movement")]
    public float moveSpeed = 5f;
    /// <summary>
    /// Used as a per-second Lerp rate toward the input velocity. At 10 with a 0.016 s frame, each
    /// frame closes 16% of the gap; once acceleration times deltaTime reaches 1, the velocity jumps
    /// straight to the target.
    /// </summary>
    public float acceleration = 10f;

    [Header("Mouse Look")]
    public float mouseSensitivity = 2f;

    /// <summary>
    /// bobFrequency advances a sine phase in radians per second, so 6 gives about 0.95 bob cycles
    /// per second (6 / 2π).
    /// </summary>
    [Header("Head Bob")]
    public float bobFrequency = 6f;
    /// <summary>
    /// Peak offset of the camera above and below its rest height, so the default bob spans -0.03 to
    /// +0.03.
    /// </summary>
    public float bobAmplitude = 0.03f;
    [Range(0f, 1f)]
    public float footstepVolume = 0.3f; // Range from 0 (silent) to 1 (full volume)


    [Header("Footsteps")]
    public List<AudioClip> footstepSounds; // List of footstep sounds
    /// <summary>
    /// stepInterval is seconds of grounded horizontal movement between footsteps. The timer
    /// restarts from zero, so any overshoot is dropped.
    /// </summary>
    [Header("Footstep Settings")]
    public float stepInterval = 0.5f; // Adjust for faster/slower footsteps
    public AudioSource footstepAudioSource;
    /// <summary>
    /// Clips play in list order and the index wraps: with three clips it goes 0, 1, 2, 0.
    /// </summary>
    private int currentStepIndex = 0; // Track the current sound index
    private float stepTimer = 0f;

    [Header("Environmental Sounds")]
    public List<AudioClip> environmentSounds; // List of environmental sound clips
    /// <summary>
    /// Only colliders in this list make OnTriggerEnter play an environment sound.
    /// </summary>
    public List<Collider> environmentTriggers; // Assign trigger zones in Inspector
    public AudioSource environmentAudioSource; // Assign an AudioSource for environmental sounds

    public Transform playerCamera;
    private CharacterController controller;
    /// <summary>
    /// The x and z parts are smoothed input velocity. The y part is overwritten every frame with
    /// verticalVelocity, and head bob and footsteps read only x and z.
    /// </summary>
    private Vector3 currentVelocity;
    private float verticalVelocity;
    /// <summary>
    /// Accumulated camera pitch in degrees, kept between -90 and 90.
    /// </summary>
    private float rotationX = 0f;
    private float gravity = -9.81f;
    private float bobTimer = 0f;
    /// <summary>
    /// Camera rest position captured in Start; head bob offsets from it and eases back to it.
    /// </summary>
    private Vector3 originalCameraPos;

    /// <summary>
    /// Registered triggers the player is currently inside. An entry blocks replays until the
    /// matching exit removes it.
    /// </summary>
    private HashSet<Collider> triggeredColliders = new HashSet<Collider>();

    void Start()
    {
        // Start expects a CharacterController on this object and an assigned playerCamera, because
        // every frame uses both.
        controller = GetComponent<CharacterController>();
        Cursor.lockState = CursorLockMode.Locked;
        originalCameraPos = playerCamera.localPosition;

        if (footstepAudioSource != null)
        {
            footstepAudioSource.volume = footstepVolume; // Set initial volume
        }

        if (environmentAudioSource == null)
        {
            Debug.LogWarning("PlayerController: No Environmental AudioSource assigned!");
        }
    }

    void Update()
    {
        // PauseMenu.PauseGame sets timeScale to zero, and this check then stops all handling.
        // Mouse axes are not scaled by time, so without the check the view would keep turning
        // while paused.
        if (Time.timeScale == 0f) return;

        // HandleMovement must run first so bob and footsteps see this frame's velocity.
        HandleMovement();
        HandleMouseLook();
        HandleHeadBob();
        HandleFootsteps();
    }

    void HandleMovement()
    {
        float hInput = Input.GetAxis("Horizontal");
        float vInput = Input.GetAxis("Vertical");

        // Calculate movement relative to player orientation
        Vector3 targetMove = (transform.right * hInput + transform.forward * vInput) * moveSpeed;

        // Smooth movement for a more natural effect
        currentVelocity = Vector3.Lerp(currentVelocity, targetMove, acceleration * Time.deltaTime);

        // Handle gravity and ground detection
        if (controller.isGrounded)
        {
            // A small constant downward speed keeps the controller pressed into the ground, so
            // isGrounded stays true next frame and a fall starts from -1 instead of from an
            // accumulated speed.
            verticalVelocity = -1f; // Helps keep the player grounded
        }
        else
        {
            // Airborne speed drops by 9.81 each second: starting from -1, it is about -5.9 after
            // 0.5 s.
            verticalVelocity += gravity * Time.deltaTime;
        }

        // Apply movement
        currentVelocity.y = verticalVelocity;
        // Move takes a displacement rather than a velocity, hence the deltaTime factor.
        controller.Move(currentVelocity * Time.deltaTime);
    }

    void HandleMouseLook()
    {
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity;

        // Subtracting turns upward mouse motion into negative pitch, which tilts the camera up.
        rotationX -= mouseY;
        rotationX = Mathf.Clamp(rotationX, -90f, 90f);
        // Pitch goes on the camera alone, while yaw below turns the whole body, so
        // transform.forward in movement follows only the horizontal look.
        playerCamera.localRotation = Quaternion.Euler(rotationX, 0, 0);

        transform.Rotate(Vector3.up * mouseX);
    }

    void HandleHeadBob()
    {
        // Only calculate XZ velocity (horizontal movement)
        Vector3 horizontalVelocity = new Vector3(currentVelocity.x, 0, currentVelocity.z);

        // Check if actually moving sideways/forwards
        if (horizontalVelocity.magnitude > 0.1f && controller.isGrounded)
        {
            // The phase is never reset, so after a stop the bob resumes where it left off.
            bobTimer += Time.deltaTime * bobFrequency;
            float bobOffset = Mathf.Sin(bobTimer) * bobAmplitude;

            playerCamera.localPosition = originalCameraPos + new Vector3(0, bobOffset, 0);
        }
        else
        {
            // Smoothly return camera back when not moving
            playerCamera.localPosition = Vector3.Lerp(
                playerCamera.localPosition,
                originalCameraPos,
                Time.deltaTime * 8f
            );
        }
    }

    void HandleFootsteps()
    {
        if (footstepAudioSource == null) return;

        Vector3 horizontalVelocity = new Vector3(currentVelocity.x, 0, currentVelocity.z);

        // Uses the same 0.1 speed threshold and grounded test as head bob, so steps and bob start
        // and stop together.
        if (horizontalVelocity.magnitude > 0.1f && controller.isGrounded)
        {
            stepTimer += Time.deltaTime;

            if (stepTimer >= stepInterval)
            {
                stepTimer = 0f;

                if (footstepSounds.Count > 0)
                {
                    AudioClip footstepClip = footstepSounds[currentStepIndex];
                    footstepAudioSource.PlayOneShot(footstepClip, footstepVolume);

                    currentStepIndex = (currentStepIndex + 1) % footstepSounds.Count;
                }
            }
        }
        else
        {
            stepTimer = 0f; // Reset timer when not moving
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Checking the Inspector list first keeps unrelated triggers out of triggeredColliders.
        if (!environmentTriggers.Contains(other)) return; // Ignore unregistered triggers
        if (environmentSounds.Count == 0 || environmentAudioSource == null) return; // Ensure sounds are assigned

        if (!triggeredColliders.Contains(other))
        {
            // Integer Random.Range excludes its maximum, so the index is picked from 0 to Count -
            // 1.
            AudioClip sound = environmentSounds[Random.Range(0, environmentSounds.Count)];
            environmentAudioSource.PlayOneShot(sound);
            triggeredColliders.Add(other);
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving the collider re-arms it, so the next entry plays a new random clip.
        if (triggeredColliders.Contains(other))
        {
            triggeredColliders.Remove(other);
        }
    }
}
