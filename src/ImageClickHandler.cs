/*
 * Invokes onClick and logs a line each time the mouse is pressed over this object's collider.
 */
using UnityEngine;
using UnityEngine.Events;

public class ImageClickHandler : MonoBehaviour
{
    public UnityEvent onClick;

    private void OnMouseDown()
    {
        Debug.Log("Image clicked!");
        onClick?.Invoke();
    }
}
