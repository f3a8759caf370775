using UnityEngine;

/// <summary>
/// Something the hand can point at and drag. Every event does nothing unless a subclass overrides
/// it; the first argument is the interactable the event concerns.
/// </summary>
public class Interactable : MonoBehaviour
{
    public virtual void OnEnter(Interactable interactable, RayData data)
    {
    }

    public virtual void OnDuring(Interactable interactable, RayData data)
    {
    }

    public virtual void OnExit(Interactable interactable, RayData data)
    {
    }

    public virtual void OnDragStart(Interactable interactable, RayData data)
    {
    }

    public virtual void OnDragging(Interactable interactable, RayData data)
    {
    }

    public virtual void OnDragEnd(Interactable interactable, RayData data)
    {
    }
}
