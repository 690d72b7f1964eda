/*
 * Unlocks the mouse cursor and makes it visible once, when Start runs.
 */
using UnityEngine;

public class ShowCursorOnSceneStart : MonoBehaviour
{

    void Start()
    {
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

}
