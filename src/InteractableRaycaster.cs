/// <summary>
/// Raycaster for things the hand can use.
/// </summary>
public class InteractableRaycaster : AnyRaycaster<Interactable>
{
    
}
