using System.Linq;
using UnityEngine;

/// <summary>
/// Glue laid by the glue gun: it starts at a point on a part and follows the pointer over that part.
/// </summary>
public class InflatingDoubleSidedStickyTape : Glue
{
    public AtomicUnit target => parentUnit;
    public AtomicUnit otherTarget => otherUnit;
    public Vector3 startPosition => worldPoints.First();
    public Vector3 endPosition => worldPoints.Last();

    public void Init(AtomicUnit unit, Vector3 point, Vector3 normal)
    {
        Init(unit.gameObject, unit);
        PotentialAddGluePoint(point, normal);
    }

    /// <summary>
    /// Without fill, a point is added once the pointer is far enough from the last one; with fill,
    /// points every minDistance up to point are added at once. Points take the first point's normal.
    /// </summary>
    public void SetTarget(Vector3 point, bool fill = false)
    {
        Vector3 tapeNormal = worldNormals.First();
        if (fill)
        {
            Vector3 last = endPosition;
            Vector3 direction = (point - last).normalized;
            float distance = Vector3.Distance(last, point);
            // A step a little over minDistance, since a point exactly minDistance away is not added.
            float step = minDistance * 1.001f;
            for (float d = step; d < distance; d += step)
            {
                PotentialAddGluePoint(last + direction * d, tapeNormal);
            }
        }
        PotentialAddGluePoint(point, tapeNormal);
    }
}
