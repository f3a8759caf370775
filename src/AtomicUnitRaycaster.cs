/// <summary>
/// Raycaster for parts.
/// </summary>
public class AtomicUnitRaycaster : AnyRaycaster<AtomicUnit>
{
    
}
