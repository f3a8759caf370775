using UnityEngine;

/// <summary>
/// Shows the world velocity of this point on its parent body as a red debug ray.
/// </summary>
public class VelocityProbe : MonoBehaviour
{
    IPhysicsProxy ab;
    public Vector3 velocity;
    public float magnitude;
    // Start is called before the first frame update
    void Start()
    {
        // Needs a proxy on this object or a parent; without one Update throws.
        ab = GetComponentInParent<IPhysicsProxy>();
    }

    // Update is called once per frame
    void Update()
    {
        velocity = ab.GetPointVelocity(transform.position);
        magnitude = velocity.magnitude;
        Debug.DrawRay(transform.position, velocity, Color.red, 0.1f);
    }
}
