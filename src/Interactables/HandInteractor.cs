/*
 * Relays hover and drag events to the interactable they concern. It remembers one hovered and one
 * dragged interactable separately, so a hover and a drag can be tracked at the same time.
 */
using UnityEngine;

namespace Interactables
{
    public class HandInteractor : MonoBehaviour
    {
        public Interactable currentInteractable;
        public Interactable currentInteractableDrag;

        public void OnEnter(Interactable interactable, RayData data)
        {
            currentInteractable = interactable;
            // The interactable passes itself as the first argument of its own callback.
            currentInteractable.OnEnter(interactable, data);
        }

        public void OnDuring(Interactable interactable, RayData data)
        {
            // This calls the interactable stored by OnEnter and ignores the one passed in, so
            // OnEnter has to come first.
            currentInteractable.OnDuring(interactable, data);
        }

        public void OnExit(Interactable interactable, RayData data)
        {
            currentInteractable.OnExit(interactable, data);
            // Cleared after the exit call, so the next OnEnter starts with no stale target.
            currentInteractable = null;
        }

        public void OnDragStart(Interactable interactable, RayData data)
        {
            currentInteractableDrag = interactable;
            currentInteractableDrag.OnDragStart(interactable, data);
        }

        public void OnDragging(Interactable interactable, RayData data)
        {
            // Uses the interactable stored by OnDragStart rather than the argument.
            currentInteractableDrag.OnDragging(interactable, data);
        }

        public void OnDragEnd(Interactable interactable, RayData data)
        {
            currentInteractableDrag.OnDragEnd(interactable, data);
            currentInteractableDrag = null;
        }
    }
}
