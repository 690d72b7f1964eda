/*
 * Each frame, activates exactly one of five objects based on where the mouse is relative to the
 * screen centre. Above or below a centred band of height verticalRange, while within
 * horizontalRange horizontally, picks up or down. Left or right of the horizontalRange band, while
 * within verticalRange vertically, picks left or right. Anywhere else, including the central box
 * and the diagonals, picks middle. On a 1920 by 1080 screen with both ranges at 100, the mouse at
 * (960, 800) gives up and at (1500, 800) gives middle.
 */
using UnityEngine;

public class MousePositionActivator : MonoBehaviour
{
    [Header("Pause Behavior")]
    [Tooltip("If true, this script stops updating when the game is paused.")]
    public bool obeyPause = true;

    [Header("Cross Settings")]
    public float horizontalRange = 100f; // The horizontal line range in pixels
    public float verticalRange = 100f;   // The vertical line range in pixels

    [Header("Assign Objects")]
    public GameObject middleObject;
    public GameObject upObject;
    public GameObject downObject;
    public GameObject leftObject;
    public GameObject rightObject;

    void Update()
    {
        // Optionally skip updating if paused
        if (obeyPause && Time.timeScale == 0f)
            return;

        Vector2 mousePosition = Input.mousePosition;

        // Get screen center
        Vector2 screenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f);

        // Calculate mouse offset from center
        float horizontalOffset = mousePosition.x - screenCenter.x;
        float verticalOffset = mousePosition.y - screenCenter.y;

        // Default: middle object active
        GameObject activeObject = middleObject;

        // Check horizontal line
        if (Mathf.Abs(horizontalOffset) <= horizontalRange / 2f)
        {
            if (mousePosition.y > screenCenter.y + verticalRange / 2f)
                activeObject = upObject;
            else if (mousePosition.y < screenCenter.y - verticalRange / 2f)
                activeObject = downObject;
        }

        // Check vertical line
        if (Mathf.Abs(verticalOffset) <= verticalRange / 2f)
        {
            if (mousePosition.x < screenCenter.x - horizontalRange / 2f)
                activeObject = leftObject;
            else if (mousePosition.x > screenCenter.x + horizontalRange / 2f)
                activeObject = rightObject;
        }

        ActivateOnly(activeObject);
    }

    private void ActivateOnly(GameObject activeObj)
    {
        // All five objects must be assigned, since each is set every frame.
        middleObject.SetActive(activeObj == middleObject);
        upObject.SetActive(activeObj == upObject);
        downObject.SetActive(activeObj == downObject);
        leftObject.SetActive(activeObj == leftObject);
        rightObject.SetActive(activeObj == rightObject);
    }
}
