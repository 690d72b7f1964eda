/*
 * In LateUpdate, after Update has moved the camera, turns this object to face the same way as the
 * target camera, using Camera.main if none is set.
 */
using UnityEngine;

public class UI : MonoBehaviour
{
    public Camera targetCamera;

    void Start()
    {
        if (targetCamera == null)
        {
            targetCamera = Camera.main;
        }
    }

    void LateUpdate()
    {
        // The camera's rotation, not its position, sets the facing, so the object stays parallel
        // to the view plane.
        transform.LookAt(transform.position + targetCamera.transform.rotation * Vector3.forward,
                         targetCamera.transform.rotation * Vector3.up);
    }
}
