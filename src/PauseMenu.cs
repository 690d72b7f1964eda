using UnityEngine;

/// <summary>
/// Single pause menu that freezes time with timeScale 0 and restores the cursor state it found.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    public static PauseMenu Instance;

    public GameObject pauseMenu;
    public GameObject blurPanel;
    private bool isPaused = false;

    private bool mouseWasLockedBeforePause = false;

    void Awake()
    {
        // A second instance destroys its whole GameObject, not just this component.
        if (Instance == null)
            Instance = this;
        else
            Destroy(gameObject);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (isPaused)
                ResumeGame();
            else
                PauseGame();
        }
    }

    public void PauseGame()
    {
        if (isPaused) return; // safeguard

        // Check if the mouse was locked before pausing
        mouseWasLockedBeforePause = (Cursor.lockState == CursorLockMode.Locked);

        // Always unlock & show the cursor for the menu
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        // Other scripts check timeScale == 0 to stop reacting, so this value is the shared pause
        // signal.
        Time.timeScale = 0f;
        pauseMenu.SetActive(true);
        blurPanel.SetActive(true);
        isPaused = true;
    }

    public void ResumeGame()
    {
        if (!isPaused) return; // safeguard

        // Reapply lock/hide only if it was locked before
        if (mouseWasLockedBeforePause)
        {
            // A cursor that was free before pausing (e.g. in a menu scene) stays free after
            // resuming.
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }

        Time.timeScale = 1f;
        pauseMenu.SetActive(false);
        blurPanel.SetActive(false);
        isPaused = false;
    }

    // Helper method if you need to check if the game is paused externally
    public bool IsPaused()
    {
        return isPaused;
    }
}
