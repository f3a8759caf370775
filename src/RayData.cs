using UnityEngine;

/// <summary>
/// What a raycaster saw this frame: the hit, or while dragging off the object, the point on the
/// current ray at the distance where the drag began.
/// </summary>
public class RayData
{
    public RaycastHit? hit;
    public Vector3? GuessedPoint;
}
