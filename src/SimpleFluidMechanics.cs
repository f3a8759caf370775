using UnityEngine;

/// <summary>
/// Buoyancy and drag at each control point below the sea, plus an external force that others set
/// for one physics step.
/// </summary>
public class SimpleFluidMechanics : MonoBehaviour
{
    public IPhysicsProxy ab;
    public Vector3 externalForce;
    /// <summary>
    /// Lift at full immersion of every point, as a multiple of the body's weight.
    /// </summary>
    public float buoyancy = 2f;
    public float drag = 1f;
    private SimpleFluidMechanicsControlPoint[] controlPoints;

    private void Start()
    {
        ab = GetComponent<IPhysicsProxy>();
        controlPoints = GetComponentsInChildren<SimpleFluidMechanicsControlPoint>();
    }

    private void FixedUpdate()
    {
        foreach (SimpleFluidMechanicsControlPoint point in controlPoints)
        {
            if (point.immersion <= 0)
            {
                continue;
            }
            Vector3 position = point.transform.position;
            float share = ab.mass * point.immersion / controlPoints.Length;
            Vector3 lift = -Physics.gravity * buoyancy * share;
            Vector3 resistance = -ab.GetPointVelocity(position) * drag * share;
            ab.AddForceAtPosition(lift + resistance, position, ForceMode.Force);
        }
        // Applied once, then cleared, so the setter must set it again each step.
        ab.AddForce(externalForce, ForceMode.Force);
        externalForce = Vector3.zero;
    }
}
