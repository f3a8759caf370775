/*
 * Each Update turns the camera's centre or the mouse into a ray, casts a ray or sphere, and
 * resolves the hit to a T. It fires the pointing events first and the drag events second. pointed
 * and dragged carry state between frames, and Start must find a Camera on the same object before
 * the first Update.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Casts from the camera each frame and reports the T it points at: enter, during and exit as the
/// pointed T changes, and a drag while Fire1 is held after going down over a T.
/// </summary>
public class AnyRaycaster<T> : MonoBehaviour where T : Component
{
    public CastType castType = CastType.CenterOfCamera;
    public CastShape castShape = CastShape.Ray;
    public float sphereRadius = 0.1f;
    public float maxDistance = 5f;
    public LayerMask layerMask = Physics.DefaultRaycastLayers;

    public UnityEvent<T, RayData> onEnter = new UnityEvent<T, RayData>();
    public UnityEvent<T, RayData> onDuring = new UnityEvent<T, RayData>();
    public UnityEvent<T, RayData> onExit = new UnityEvent<T, RayData>();
    public UnityEvent<T, RayData> onDragStart = new UnityEvent<T, RayData>();
    public UnityEvent<T, RayData> onDragging = new UnityEvent<T, RayData>();
    public UnityEvent<T, RayData> onDragEnd = new UnityEvent<T, RayData>();

    public T pointed;
    public T dragged;
    // One instance each, updated in place, so a listener that keeps the data sees the latest hit.
    private RayData data = new RayData();
    private RayData dragData = new RayData();
    private float dragDistance;
    private Camera castCamera;

    private void Start()
    {
        castCamera = GetComponent<Camera>();
    }

    private void Update()
    {
        Ray ray = castType == CastType.CenterOfCamera
            ? castCamera.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0))
            : castCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        bool didHit = castShape == CastShape.Ray
            ? Physics.Raycast(ray, out hit, maxDistance, layerMask)
            : Physics.SphereCast(ray, sphereRadius, out hit, maxDistance, layerMask);
        // GetComponentInParent also searches ancestors, so a child collider reports its parent's
        // T. A hit on something without a T counts as pointing at nothing.
        T found = didHit ? hit.collider.GetComponentInParent<T>() : null;
        data.hit = found != null ? hit : (RaycastHit?)null;

        // On a switch from one T to another, exit fires for the old one and enter for the new one
        // in the same frame, both with the new hit, and during is skipped that frame.
        if (found != pointed)
        {
            if (pointed != null)
            {
                onExit.Invoke(pointed, data);
            }
            pointed = found;
            if (found != null)
            {
                onEnter.Invoke(found, data);
            }
        }
        else if (found != null)
        {
            onDuring.Invoke(found, data);
        }

        // A drag starts only on a press over a T, and it keeps that hit's distance for the rest of
        // the drag.
        if (Input.GetButtonDown("Fire1") && found != null)
        {
            dragged = found;
            dragDistance = hit.distance;
            dragData.hit = hit;
            dragData.GuessedPoint = null;
            onDragStart.Invoke(dragged, dragData);
        }
        else if (dragged != null && Input.GetButton("Fire1"))
        {
            dragData.hit = found == dragged ? hit : (RaycastHit?)null;
            // When the pointer leaves the dragged T, the hit becomes null and the guess lies along
            // the current ray at the start distance. For example, after a press at 2 m, it is the
            // point 2 m along the new ray.
            dragData.GuessedPoint = found == dragged ? (Vector3?)null : ray.GetPoint(dragDistance);
            onDragging.Invoke(dragged, dragData);
        }

        if (dragged != null && Input.GetButtonUp("Fire1"))
        {
            dragged = null;
            onDragEnd.Invoke(found, data);
        }
    }
}
