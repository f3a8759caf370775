/*
 * Places this object so that its pivot appears at a fixed viewport position of customCamera.
 * CopyPlacement records the pivot's current viewport position and UpdatePlacement moves the object
 * back there; both can be run from the context menu.
 */
using Crest;
using Cinemachine;
using UnityEngine;

public class ScreenLocation : MonoBehaviour
{
    public Camera customCamera;
    public Vector3 viewportPosition;
    public Transform pivot;
    public float swayStrength = 0.2f;
    public float maxSway = 0.2f;
    public bool swayDisplace;
    public Vector3 debug;

    void Start()
    {
        UpdatePlacement();
    }

    [ContextMenu("Update Placement")]
    void UpdatePlacement()
    {
        // Viewport x and y run from 0 to 1 across the view, and z is the distance from the camera.
        var targetPosition = customCamera.ViewportToWorldPoint(viewportPosition);

        // Moves the whole object by the pivot's offset from the target, so the pivot itself ends
        // up on the target point.
        transform.position += targetPosition - pivot.position;
    }
    
    [ContextMenu("Copy current placement")]
    void CopyPlacement()
    {
        viewportPosition = customCamera.WorldToViewportPoint(pivot.position);
    }
}
