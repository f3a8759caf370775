using Crest;
using UnityEngine;

/// <summary>
/// A point of a floating body; immersion runs from 0 when it is radius above the sea to 1 when it is
/// radius below, and is 0 with no ocean.
/// </summary>
public class SimpleFluidMechanicsControlPoint : MonoBehaviour
{
    public float radius = 0.5f;
    public float immersion;

    private void FixedUpdate()
    {
        OceanRenderer ocean = OceanRenderer.Instance;
        immersion = ocean == null ? 0 : Mathf.Clamp01((ocean.SeaLevel - transform.position.y) / (2 * radius) + 0.5f);
    }
}
