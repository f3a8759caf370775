/*
 * Defines one physics interface with two component implementations: one wraps the nearest
 * ArticulationBody up the hierarchy, the other the nearest Rigidbody. Callers can apply forces and
 * torques and read velocities without knowing which body type lies underneath. Each proxy finds
 * its body lazily on first access and caches it, and Refresh clears that cache so the next access
 * searches again. The articulation proxy converts Acceleration-mode forces and torques into plain
 * forces itself, while the rigidbody proxy passes the mode straight through.
 */
using UnityEngine;

public interface IPhysicsProxy : IPhysicsUser
{
    void Refresh();
    void Destroy();
    void AddForce(Vector3 force, ForceMode forceMode = ForceMode.Force);
    void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode forceMode = ForceMode.Force);
    void AddTorque(Vector3 torque, ForceMode forceMode = ForceMode.Force);
    Vector3 GetPointVelocity(Vector3 worldPoint);

    Vector3 velocity { get; set; }
    Vector3 angularVelocity { get; set; }
    Vector3 inertiaTensor { get; set; }
    Quaternion inertiaTensorRotation { get; set; }
    float mass { get; set; }
    Vector3 worldCenterOfMass { get; }
    /// <summary>
    /// Each implementation here returns null from the accessor for the body type it does not wrap.
    /// </summary>
    ArticulationBody articulationBody { get; }
    Rigidbody rbody { get; }
}

public class ArticulationProxy : MonoBehaviour, IPhysicsProxy
{
    ArticulationBody _rb;
    public ArticulationBody rb
    {
        get
        {
            if (_rb == null)
            {
                _rb = GetComponentInParent<ArticulationBody>();
            }
            // The cache is checked against a fresh parent lookup on every access, so a reparented
            // proxy picks up and logs its new body. The cost is one GetComponentInParent call per
            // property use.
            if (_rb != GetComponentInParent<ArticulationBody>())
            {
                Debug.Log("ArticulationBodyChanged", this);
                _rb = GetComponentInParent<ArticulationBody>();
            }
            return _rb;
        }
    }



    public void Refresh()
    {
        _rb = null;
    }

    // Start is called before the first frame update
    public void Start()
    {
        // A zero sleep threshold stops the body from being put to sleep at low energy.
        rb.sleepThreshold = 0f;
    }

    public Vector3 velocity
    {
        get
        {
            // Outside play mode, velocity reads as zero instead of querying the body.
            if (Application.isPlaying)
            {
                return rb.velocity;
            }

            return Vector3.zero;
        }
        // Writes to velocity are discarded, and the angularVelocity setter below does the same.
        set
        {
        }
    }

    public Vector3 angularVelocity
    {
        get
        {
            return rb.angularVelocity;
        }
        set
        {
        }
    }

    public Vector3 inertiaTensor
    {
        get
        {
            return rb.inertiaTensor;
        }
        set
        {
            rb.inertiaTensor = value;
        }
    }

    public Quaternion inertiaTensorRotation
    {
        get
        {
            return rb.inertiaTensorRotation;
        }
        set
        {
            rb.inertiaTensorRotation = value;
        }
    }

    public float mass
    {
        get
        {
            return rb.mass;
        }
        set
        {
            rb.mass = value;
        }
    }

    public Vector3 worldCenterOfMass
    {
        get
        {
            return rb.worldCenterOfMass;
        }
    }

    public void Destroy()
    {
        // Removes the body and this proxy at once rather than at the end of the frame.
        DestroyImmediate(rb);
        DestroyImmediate(this);
    }

    public void AddForce(Vector3 force, ForceMode forceMode = ForceMode.Force)
    {
        rb.AddForce(force, forceMode);
    }

    public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode forceMode = ForceMode.Force)
    {
        float scalar;

        // Acceleration is turned into a force by multiplying by mass: 2 m/s² on a 5 kg body
        // becomes 10 N. Any other mode is applied unscaled as a plain force.
        if(forceMode == ForceMode.Acceleration)
        {
            scalar = rb.mass;
        }
        else
        {
            scalar = 1f;
        }

        rb.AddForceAtPosition(force * scalar, position);
    }

    public void AddTorque(Vector3 torque, ForceMode forceMode = ForceMode.Force)
    {
        Vector3 scalar;
        // Orientation of the principal inertia axes in world space.
        Quaternion principal = rb.transform.rotation * rb.inertiaTensorRotation;
        
        // Acceleration is scaled per axis by the inertia tensor in its principal axes; other modes
        // apply as a plain torque.
        if(forceMode == ForceMode.Acceleration)
        {
            scalar = rb.inertiaTensor;
        }
        else
        {
            scalar = Vector3.one;
        }

        // The torque is rotated into the principal frame, scaled per axis, and rotated back. With
        // inertia (2,1,1) aligned to world axes, an angular acceleration of (1,0,0) becomes a
        // torque of (2,0,0).
        rb.AddTorque(principal * Vector3.Scale(Quaternion.Inverse(principal) * torque,scalar));
    }

    public Vector3 GetPointVelocity(Vector3 worldPoint)
    {
        return rb.GetPointVelocity(worldPoint);
    }

    public Rigidbody rbody { get { return null; } }
    public ArticulationBody articulationBody { get { return rb; } }
}

/// <summary>
/// Proxy over the Rigidbody on this object or an ancestor. Every call passes straight through to
/// it, force mode included.
/// </summary>
public class RigidbodyProxy : MonoBehaviour, IPhysicsProxy
{
    /// <summary>
    /// Public, so it can be assigned in the Inspector. If left empty, the first lookup fills it.
    /// </summary>
    public Rigidbody _rb;
    private Rigidbody rb
    {
        get
        {
            // Unlike the articulation proxy, a cached non-null body is never checked again against
            // the hierarchy.
            if (_rb == null)
            {
                _rb = GetComponentInParent<Rigidbody>();
            }
            return _rb;
        }
    }

    public void Refresh()
    {
        _rb = null;
    }

    public Vector3 velocity
    {
        get
        {
            return rb.velocity;
        }
        set
        {
            rb.velocity = value;
        }
    }

    public Vector3 angularVelocity
    {
        get
        {
            return rb.angularVelocity;
        }
        set
        {
            rb.angularVelocity = value;
        }
    }

    public Vector3 inertiaTensor
    {
        get
        {
            return rb.inertiaTensor;
        }
        set
        {
            rb.inertiaTensor = value;
        }
    }

    public Quaternion inertiaTensorRotation
    {
        get
        {
            return rb.inertiaTensorRotation;
        }
        set
        {
            rb.inertiaTensorRotation = value;
        }
    }

    public float mass
    {
        get
        {
            return rb.mass;
        }
        set
        {
            rb.mass = value;
        }
    }

    public Vector3 worldCenterOfMass
    {
        get
        {
            return rb.worldCenterOfMass;
        }
    }

    /// <summary>
    /// Both removals are deferred to the end of the frame, unlike the articulation proxy's
    /// immediate removal.
    /// </summary>
    public void Destroy()
    {
        Destroy(this);
        Destroy(rb);
    }

    public void AddForce(Vector3 force, ForceMode forceMode = ForceMode.Force)
    {
        rb.AddForce(force, forceMode);
    }

    public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode forceMode = ForceMode.Force)
    {
        rb.AddForceAtPosition(force, position, forceMode);
    }

    public void AddTorque(Vector3 torque, ForceMode forceMode = ForceMode.Force)
    {
        rb.AddTorque(torque, forceMode);
    }

    public Vector3 GetPointVelocity(Vector3 worldPoint)
    {
        return rb.GetPointVelocity(worldPoint);
    }

    public Rigidbody rbody { get { return rb; } }
    public ArticulationBody articulationBody { get { return null; } }
}
