/*
 * Specializes the generic raycaster to detect tape components.
 */
using UnityEngine;

public class GlueRaycaster : AnyRaycaster<InflatingDoubleSidedStickyTape>
{
    
}
