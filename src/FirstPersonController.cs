/*
 * Moves a rigidbody player on a simulated spring leg. Each physics step a sphere cast below the
 * body looks for ground. Spring, damping, anchoring and steering forces are then applied as
 * accelerations, and the opposite force is pushed into any ground object that has a physics proxy.
 * Mouse yaw is applied in Update, while pitch is applied to the camera in FixedUpdate.
 * JumpOrMantle either starts a mantle, which pulls the body along an arc around the grabbed point
 * and skips normal movement until it ends, or jumps. While isFixedToSomething is set (FixToGround
 * adds a hinge), every translation force is withheld.
 */
using Crest;
using UnityEngine;

public class FirstPersonController : MonoBehaviour
{
    public float sensitivity = 2.5f;
    public float strength = 10F;
    public float maxSpeed = 5F;

    public float footRadius = 0.1F;
    public float legMaxLength = 1F;
    public float legRestLength = 0.8F;
    public float legSpring = 50F;
    /// <summary>
    /// Recomputed every physics step from legSpring, so any value set here is overwritten.
    /// </summary>
    private float legDamper = 1F;
    public float jumpForce = 5F;
    public float maxFootG = 1.5F;
    public float friction = 1F;
    public float rotationDamping = 10F;
    public float dutchInfluenceFactor = 1F;
    public float grabHandDistance = 0.2f;
    public float localSetPositionMaxDistance = 0.05f;
    public float perceivedAccelerationFilterTime = 0.3f;
    public float perceivedAccelerationMaxSpeed = 0.3f;
    public float maxGrabAngle = 180f;

    public Transform cameraTransform;
    public Vector2 lookVector;
    public LayerMask layerMask;
    public float currentLength;
    public Transform grabHand;
    public RandomSoundPlayer mantleSound;
    /// <summary>
    /// Foot velocity combines the body's motion along the ground surface with the ground's own
    /// motion along the surface normal; see FixedUpdate.
    /// </summary>
    private Vector3 footVelocity;
    private Vector3 footPosition;
    /// <summary>
    /// World point at legRestLength below the body; the leg spring pulls the foot toward it.
    /// </summary>
    private Vector3 footSetPosition;
    private Vector3 groundVelocity;
    private Vector3 groundRotation;
    private Vector3 hitPoint;
    private Vector3 hitNormal;
    private IPhysicsProxy rb;
    private bool grounded;
    public Vector2 mouseInput;
    public Vector3 movementInput;
    private IPhysicsProxy groundRigidbody;
    private Transform groundTransform;
    private RaycastHit hit;
    /// <summary>
    /// Set once in Start from gravity. Steering and orientation are built around it.
    /// </summary>
    private Vector3 perceivedUp;
    private Vector3 right;
    private Vector3 forward;
    /// <summary>
    /// Anchor point kept in the ground transform's local space, so it moves along with moving
    /// ground.
    /// </summary>
    private Vector3 localSetPosition;
    private Rigidbody rigidbodyComponent;
    private Vector3 lastVelocity;
    public Vector3 perceivedAcceleration;
    private Vector3 perceivedAccelerationChange;
    private SimpleFluidMechanicsControlPoint controlPoint;
    public bool mantling;
    private IPhysicsProxy grabTarget;
    private Transform grabTargetTransform;
    private Vector3 grabLocalPosition;
    /// <summary>
    /// Vector from the grab point to the body, in the grab target's local space; the mantle arc
    /// rotates it.
    /// </summary>
    private Vector3 grabLocalLever;
    private Vector3 grabLocalAxis;
    private Vector3 targetPoint;
    private Vector3 targetPointVelocity;
    public float currentGrabAngle;
    public bool isFixedToSomething;

    private void Start()
    {
        controlPoint = GetComponentInChildren<SimpleFluidMechanicsControlPoint>();
        rb = GetComponent<IPhysicsProxy>();
        rigidbodyComponent = GetComponent<Rigidbody>();
        perceivedAcceleration = Physics.gravity;
        perceivedUp = -Physics.gravity.normalized;
        lastVelocity = rb.velocity;
    }

    private void Update()
    {
        // Both axes accumulate scaled mouse motion. Only y (pitch) is clamped, to ±85 degrees, so
        // the camera cannot flip over.
        lookVector += mouseInput * sensitivity;
        lookVector.y = Mathf.Clamp(lookVector.y, -85F, 85F);

        // Yaw turns the whole body about world up using raw mouse x, without the sensitivity
        // factor.
        rigidbodyComponent.transform.Rotate(Vector3.up * mouseInput.x, Space.World);
    }

    private bool Mantle()
    {
        // Casts straight down from the grab hand for grabHandDistance. A hit on the layer mask
        // starts a mantle.
        if (Physics.Raycast(grabHand.position, -grabHand.up, out RaycastHit mantleHit, grabHandDistance, layerMask))
        {
            grabTarget = mantleHit.collider.transform.GetComponent<IPhysicsProxy>();
            grabTargetTransform = mantleHit.collider.transform;
            // The grab point, lever and axis are stored in the target's local space so the arc
            // follows the target if it moves or turns.
            grabLocalPosition = grabTargetTransform.InverseTransformPoint(mantleHit.point);
            grabLocalLever = grabTargetTransform.InverseTransformVector(transform.position - mantleHit.point);
            // The camera's right vector becomes the rotation axis, so the body is swung up and
            // over the ledge in the direction it faces.
            grabLocalAxis = grabTargetTransform.InverseTransformDirection(right);
            currentGrabAngle = 0;

            mantling = true;
            FindObjectOfType<ShakyHand>().hideHandheld = true;
            mantleSound.PlayRandomClip();
            return true;
        }
        return false;
    }

    private void ObservePerceivedAcceleration()
    {
        var currentVelocity = footVelocity;
        // Previous minus current foot velocity over one fixed step, plus gravity. At rest this
        // gives exactly gravity; accelerating upward increases its downward length.
        var worldAcceleration = (lastVelocity - currentVelocity) / Time.fixedDeltaTime + Physics.gravity;
        // SmoothDamp limits how fast the estimate can change, to perceivedAccelerationMaxSpeed,
        // with a filter time of perceivedAccelerationFilterTime seconds.
        perceivedAcceleration = Vector3.SmoothDamp(perceivedAcceleration, worldAcceleration, ref perceivedAccelerationChange, perceivedAccelerationFilterTime, perceivedAccelerationMaxSpeed);
        lastVelocity = currentVelocity;
    }

    private void FixedUpdate()
    {
        cameraTransform.localRotation = Quaternion.Euler(-lookVector.y, 0F, 0F);

        right = cameraTransform.right;
        // Crossing camera right with perceivedUp gives a forward direction perpendicular to up, so
        // looking up or down does not tilt walking.
        forward = Vector3.Cross(right, perceivedUp);

        // Critical damping for a unit-mass spring, which fits here because the leg forces are
        // applied as accelerations. For example, legSpring 50 gives about 14.14.
        legDamper = 2 * Mathf.Sqrt(legSpring);

        // Runs before the mantle branch, so the body is kept upright while climbing too.
        StabilizeOrientation();

        if(mantling)
        {
            var mantleSpeed = 100;
            var mantleSpeedRad = Mathf.Deg2Rad * mantleSpeed;
            // At 100 degrees per second and a 0.02 s step the angle grows by 2 degrees per step.
            // With maxGrabAngle 180 the mantle ends on the step reaching 182, the 91st.
            currentGrabAngle += Time.fixedDeltaTime * mantleSpeed;

            var currentRotation = Quaternion.AngleAxis(currentGrabAngle, grabLocalAxis);
            var currentLocalOffset = currentRotation * grabLocalLever;
            // Tangential velocity of the rotating lever tip is ω × r, with ω in radians per
            // second. This is the speed the body should match along the arc.
            targetPointVelocity = grabTargetTransform.TransformVector(Vector3.Cross(grabLocalAxis * mantleSpeedRad, currentLocalOffset));
            // Rotated lever added to the grab point, both in the target's space, then converted to
            // a world position.
            targetPoint = grabTargetTransform.TransformPoint(grabLocalPosition + currentLocalOffset);

            if (grabTarget != null)
            {
                // Adds the grabbed object's own velocity at that point, so climbing onto a moving
                // object tracks it.
                targetPointVelocity += grabTarget.GetPointVelocity(targetPoint);
            }

            if (!isFixedToSomething)
            {
                // Spring toward the arc point with stiffness 10, plus damping of 2 on the velocity
                // difference to the moving target point.
                rb.AddForce((targetPoint - transform.position) * 10 - 2 * (rb.velocity - targetPointVelocity), ForceMode.Acceleration);
                // Cancels gravity to hold the body up while climbing.
                rb.AddForce(-Physics.gravity, ForceMode.Acceleration);
            }

            if(currentGrabAngle > maxGrabAngle)
            {
                FindObjectOfType<ShakyHand>().hideHandheld = false;
                mantling = false;
            }
            return;
        }

        Swim();

        // Casts a sphere of footRadius down along the body's up axis for at most legMaxLength. A
        // miss means airborne.
        if(Physics.SphereCast(transform.position, footRadius, -transform.up, out hit, legMaxLength, layerMask))
        {
            hitPoint = hit.point;
            hitNormal = hit.normal;

            grounded = true;
            groundRigidbody = hit.collider.gameObject.GetComponentInParent<IPhysicsProxy>();
            groundTransform = hit.collider.transform;

            // A ground collider without a physics proxy up its hierarchy counts as static: zero
            // velocity and zero rotation.
            groundVelocity = groundRigidbody?.GetPointVelocity(hit.point) ?? Vector3.zero;
            groundRotation = groundRigidbody?.angularVelocity ?? Vector3.zero;

            // Centre of the cast sphere at contact, which serves as the foot.
            footPosition = hitPoint + hitNormal * footRadius;
            footSetPosition = transform.position - transform.up * legRestLength;

            var relativeVelocity = rb.GetPointVelocity(footPosition);
            // Removes the normal component of the body's point velocity, shifting along body up
            // rather than along the normal. The result has zero velocity along the surface normal.
            var fixedUp = relativeVelocity - Vector3.Dot(relativeVelocity, hitNormal) / Vector3.Dot(transform.up, hitNormal) * transform.up;
            // Adds the ground's normal-direction speed back in, also expressed along body up. The
            // foot therefore moves with the surface's normal motion and with the body's tangential
            // motion.
            var fixedDown = Vector3.Dot(groundVelocity, hitNormal) / Vector3.Dot(transform.up, hitNormal) * transform.up;

            footVelocity = fixedUp + fixedDown;

            VerticalDamping();

            UpdateFixation();

            PlanarMovement();
        }
        else
        {
            // While airborne the foot hangs at full leg length and moves with the body.
            footPosition = transform.position - transform.up * legMaxLength;
            footVelocity = rb.GetPointVelocity(footPosition);

            grounded = false;
            groundRigidbody = null;
            groundRotation = Vector3.zero;
            groundVelocity = Vector3.zero;
        }
    }

    private void UpdateFixation()
    {
        if(grounded)
        {
            // Converts the stored anchor to world space, then lets it trail the foot by at most
            // localSetPositionMaxDistance. With 0.05 the anchor is never more than 5 cm from the
            // foot.
            var targetPosition = groundTransform.TransformPoint(localSetPosition);
            targetPosition = Vector3.MoveTowards(footPosition, targetPosition, localSetPositionMaxDistance);
            localSetPosition = groundTransform.InverseTransformPoint(targetPosition) ;
        }
    }

    private void PlanarMovement()
    {
        // Input on the right/forward plane, clamped to length 1, so diagonal input (1, 1) becomes
        // about (0.71, 0.71).
        var movement = Vector3.ClampMagnitude(right * movementInput.x + forward * movementInput.y, 1);

        // Tilts the desired velocity from body up onto the surface normal, so on a slope it runs
        // along the slope.
        var targetSpeed = Quaternion.FromToRotation(transform.up, hitNormal) * movement * maxSpeed;

        // Velocity error relative to the ground; the steering acceleration is this error in the
        // surface plane times strength.
        var currentSpeed = targetSpeed - (footVelocity - groundVelocity);
        var force = Vector3.ProjectOnPlane(currentSpeed, hitNormal);

        if (grounded)
        {
            // Pull back toward the trailing anchor acts like static friction. With anchor lag
            // capped at 0.05 and legSpring 50, the acceleration is at most 2.5.
            var horizontalDrag = Vector3.ProjectOnPlane(groundTransform.TransformPoint(localSetPosition) - footPosition, hitNormal);

            if(!isFixedToSomething)
            {
                rb.AddForce(horizontalDrag * legSpring, ForceMode.Acceleration);
            }
        }

        // The NaN check skips the steering force when the surface math above produced NaN.
        if(!float.IsNaN(force.sqrMagnitude) && !isFixedToSomething)
        {
            rb.AddForce(force * strength, ForceMode.Acceleration);
        }

        if (groundRigidbody != null && !isFixedToSomething)
        {
            // Opposite reaction on the ground object, converted from acceleration to force with
            // the player's mass and applied at the contact point.
            groundRigidbody.AddForceAtPosition(-force * strength * rb.mass, hitPoint, ForceMode.Force);
        }

        Debug.DrawLine(hitPoint, hitPoint + targetSpeed, Color.red);
    }

    private void VerticalDamping()
    {
        currentLength = Vector3.Distance(footPosition, transform.position);

        // The foot lies above the rest point when the leg is compressed, so compression pushes the
        // body up. With legSpring 50, 0.1 m of compression adds 5 m/s².
        var currentSpring = (footPosition - footSetPosition) * legSpring;
        var currentDamping = (footVelocity - rb.velocity) * legDamper;

        // Subtracting gravity makes the leg carry the body's weight. Standing still at rest length
        // under 9.81 m/s² gravity gives exactly 9.81 m/s² upward.
        var fixedForce = Vector3.Project(currentSpring + currentDamping - Physics.gravity, transform.up);

        // A leg can only push. Any net pull toward the ground is dropped, so the body can leave
        // the ground.
        fixedForce = Vector3.Dot(fixedForce, transform.up) > 0 ? fixedForce : Vector3.zero;

        if (!isFixedToSomething)
        {
            rb.AddForce(fixedForce, ForceMode.Acceleration);
        }

        if (groundRigidbody != null && !isFixedToSomething)
        {
            groundRigidbody.AddForceAtPosition(-fixedForce * rb.mass, hitPoint, ForceMode.Force);
        }
    }

    private void StabilizeOrientation()
    {
        var maxTilt = 50F;
        // Cross product of current and wanted up: a rotation axis whose length is the sine of the
        // tilt, scaled by maxTilt. When the body is fixed, only damping remains.
        var up = isFixedToSomething ? Vector3.zero : Vector3.Cross(transform.up, perceivedUp);

        var yAngularVelocity = Vector3.Project(groundRotation, perceivedUp);
        var otherAngularVelocities = groundRotation - yAngularVelocity;

        // Angular velocity relative to the ground. Ground yaw is removed fully; ground roll and
        // pitch are removed in proportion to dutchInfluenceFactor.
        var angularVelocity = rb.angularVelocity - otherAngularVelocities * dutchInfluenceFactor - yAngularVelocity;

        // Each component is scaled by the inertia tensor rotated by inertiaTensorRotation,
        // applying the gains in proportion to the body's inertia.
        rb.AddTorque(Vector3.Scale(maxTilt * up - rotationDamping * angularVelocity, rb.inertiaTensorRotation * rb.inertiaTensor), ForceMode.Force);
    }

    /// <summary>
    /// Mantling takes priority. A jump is only tried when no ledge lies under the grab hand.
    /// </summary>
    public void JumpOrMantle()
    {
        if (Mantle())
        {
            return;
        }

        if (grounded && !isFixedToSomething)
        {
            // Impulse along world up, using the grounded state from the last physics step.
            rb.AddForce(Vector3.up * jumpForce, ForceMode.Impulse);
        }
    }

    private void Swim()
    {
        // Space raises the body while swimming. This is read directly here and not from
        // movementInput.
        var upInput = Input.GetKey(KeyCode.Space) ? 1 : 0;

        // Uses the full camera forward including pitch, so in water the body moves where the
        // camera looks.
        var moveVector = movementInput.y * cameraTransform.forward + movementInput.x * right + Vector3.up * upInput;

        if(!isFixedToSomething)
        {
            // Scaled by the control point's immersion value times 3, so swim thrust follows that
            // value.
            rb.AddForce(moveVector * controlPoint.immersion * 3, ForceMode.Acceleration);
        }
    }

    public void FixToGround()
    {
        if(groundRigidbody != null)
        {
            // Hinge about local up to the ground's articulation body; only possible when standing
            // on an object with a physics proxy.
            var joint = gameObject.AddComponent<HingeJoint>();
            joint.axis = Vector3.up;
            joint.connectedArticulationBody = groundRigidbody.articulationBody;
            isFixedToSomething = true;
        }
    }

    public void UnfixFromGround()
    {
        // Removes every hinge on this object, including any not added by FixToGround.
        foreach (var joint in GetComponents<HingeJoint>())
        {
            Destroy(joint);
        }

        isFixedToSomething = false;
    }

    /// <summary>
    /// Editor-only debug drawing: foot, contact normal, foot and ground velocities, anchor,
    /// perceived acceleration and grab probe.
    /// </summary>
    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, 0.1F);
        Gizmos.DrawLine(transform.position, footPosition);

        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(footPosition, footRadius);

        Gizmos.color = Color.green;
        Gizmos.DrawLine(hitPoint, hitPoint + hitNormal * 0.2F);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(footPosition, footPosition + footVelocity);
        Gizmos.DrawSphere(footPosition + footVelocity, 0.01F);

        Gizmos.color = Color.green;
        Gizmos.DrawLine(footPosition, footPosition + groundVelocity);

        Gizmos.color = Color.magenta;
        if (groundTransform != null)
        {
            Gizmos.DrawSphere(groundTransform.TransformPoint(localSetPosition), 0.01F);
        }

        Gizmos.color = Color.yellow;
        Gizmos.DrawLine(transform.position, transform.position + perceivedAcceleration);

        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(grabHand.position, 0.05f);
        Gizmos.DrawSphere(targetPoint, 0.05f);
        Gizmos.DrawLine(grabHand.position, grabHand.position - grabHand.up * grabHandDistance);
    }
}
