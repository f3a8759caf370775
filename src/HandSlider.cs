/*
 * Turns ray drags into a value from -1 to 1 on an InputAxis and places a handle between two local
 * points to match. OnDragStart stores the local hit point and the axis value at that moment.
 * OnDragging measures how far the pointer has moved along the lower-to-upper direction, scales
 * that so the full length spans 2 units of value, and eases the axis toward the result. The handle
 * moves through the axis's changed event, so any writer of the axis moves it, and on release
 * snapToZero eases the axis back to 0 in a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

public class HandSlider : Interactable
{
    /// <summary>
    /// These are the local handle positions for axis values -1 and 1; the context-menu entries
    /// below copy the handle's current position into them.
    /// </summary>
    public Vector3 localLowerPoint;
    public Vector3 localUpperPoint;
    public Transform handle;
    public bool snapToZero;
    public InputAxis inputAxis;
    private Vector3 localStartPoint = Vector3.zero;
    private float frozenTargetValue;
    public float targetValue;
    private float valueSpeed;
    public float sliderMaxSpeed = 5;
    [FormerlySerializedAs("sliderDampTime")]
    public float smoothTime = 0.1f;
    public UnityEvent<float> OnSliderChange;

    [ContextMenu("Assign Upper Position")]
    private void AssignLocalUpperPosition()
    {
        localUpperPoint = handle.localPosition;
    }
    [ContextMenu("Assign Lower Position")]
    private void AssignLocalLowerPosition()
    {
        localLowerPoint = handle.localPosition;
    }
    [ContextMenu("Swap Lower <-> Upper")]
    private void Swap()
    {
        Vector3 h = localLowerPoint;
        localLowerPoint = localUpperPoint;
        localUpperPoint = h;
    }

    private void Start()
    {
        UpdateHandleTransform();
        inputAxis.changed.AddListener(v =>
        {
            UpdateHandleTransform();
        });
    }

    

    public override void OnDragStart(Interactable interactable, RayData data)
    {
        localStartPoint = transform.InverseTransformPoint(data.hit != null ? data.hit.Value.point : data.GuessedPoint.Value);
        // Drag offsets are added to this value, so grabbing the handle does not make it jump.
        frozenTargetValue = inputAxis.value;
    }

    private Vector3 localCurrentPoint;
    public override void OnDragging(Interactable interactable, RayData data)
    {
        localCurrentPoint = transform.InverseTransformPoint(data.hit != null ? data.hit.Value.point : data.GuessedPoint.Value);
        Vector3 diff = (localUpperPoint - localLowerPoint);
        // Projecting and then dotting with the unit axis yields the signed distance along it, and
        // dividing by the length and doubling maps a full stroke to 2. With a length of 0.5,
        // moving 0.125 toward the upper point adds 0.5.
        float distanceToStart = Vector3.Dot(Vector3.Project(localCurrentPoint - localStartPoint, diff.normalized), diff.normalized) / diff.magnitude * 2;
        targetValue = Mathf.Clamp(frozenTargetValue + distanceToStart, -1, 1);

        inputAxis.SetValue(Mathf.SmoothDamp(inputAxis.value, targetValue, ref valueSpeed, smoothTime, sliderMaxSpeed));
    }

    private void UpdateHandleTransform()
    {
        float t = Mathf.InverseLerp(-1, 1, inputAxis.value);
        handle.localPosition = Vector3.Lerp(localLowerPoint, localUpperPoint, t);
    }

    public override void OnDragEnd(Interactable interactable, RayData data)
    {
        if (snapToZero)
        {
            targetValue = 0;
            StopAllCoroutines();
            // Eases the axis, and with it the handle, to targetValue over twice the smoothing time
            // after release, while no drag events arrive.
            StartCoroutine(LetGoCooldown(smoothTime * 2));
        }
    }

    IEnumerator LetGoCooldown(float t)
    {
        float startTime = Time.time;
        while (Time.time < startTime + t)
        {
            inputAxis.SetValue(Mathf.SmoothDamp(inputAxis.value, targetValue, ref valueSpeed, smoothTime, sliderMaxSpeed));
            yield return null;
        }
        inputAxis.SetValue(targetValue);
    }

    private void OnDrawGizmosSelected()
    {
        if (Application.isPlaying)
        {
            Gizmos.DrawSphere(transform.TransformPoint(localStartPoint), 0.1f * transform.lossyScale[0]);
            Gizmos.DrawSphere(transform.TransformPoint(localCurrentPoint), 0.1f * transform.lossyScale[0]);
        }
    }
}
