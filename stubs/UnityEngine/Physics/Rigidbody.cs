// Stand-in for Unity's Rigidbody and ForceMode: explicit steps of gravity, forces and velocities; it leaves out
// collision response (bodies pass through each other), drag, sleeping, constraints and interpolation.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    /// Velocities and the pending forces and torques of one body, shared by Rigidbody and ArticulationBody.
    internal struct BodyState
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        Vector3 force, acceleration, impulse, velocityChange;
        Vector3 torque, angularAcceleration, angularImpulse, angularVelocityChange;

        public void AddForce(Vector3 value, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: force += value; break;
                case ForceMode.Acceleration: acceleration += value; break;
                case ForceMode.Impulse: impulse += value; break;
                default: velocityChange += value; break;
            }
        }

        public void AddTorque(Vector3 value, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: torque += value; break;
                case ForceMode.Acceleration: angularAcceleration += value; break;
                case ForceMode.Impulse: angularImpulse += value; break;
                default: angularVelocityChange += value; break;
            }
        }

        public Vector3 PointVelocity(Vector3 point, Vector3 centerOfMass) =>
            velocity + Vector3.Cross(angularVelocity, point - centerOfMass);

        public void Clear()
        {
            force = acceleration = impulse = velocityChange = Vector3.zero;
            torque = angularAcceleration = angularImpulse = angularVelocityChange = Vector3.zero;
        }

        /// One step: velocities from gravity and the pending forces, then the pose, turning about the centre of mass.
        public void Step(Transform transform, float mass, Vector3 inertia, Quaternion inertiaRotation,
            Vector3 centerOfMass, bool useGravity, float dt)
        {
            Vector3 gravity = useGravity ? Physics.gravity : Vector3.zero;
            velocity += (gravity + acceleration) * dt + (force * dt + impulse) * Divide(1f, mass) + velocityChange;
            Quaternion principal = transform.rotation * inertiaRotation;
            Vector3 local = Quaternion.Inverse(principal) * (torque * dt + angularImpulse);
            local = new Vector3(Divide(local.x, inertia.x), Divide(local.y, inertia.y), Divide(local.z, inertia.z));
            angularVelocity += principal * local + angularAcceleration * dt + angularVelocityChange;

            Quaternion rotation = transform.rotation;
            Vector3 center = transform.position + rotation * centerOfMass + velocity * dt;
            float angle = angularVelocity.magnitude * dt;
            if (angle > 0f)
            {
                Quaternion q = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, angularVelocity.normalized) * rotation;
                float n = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                rotation = new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
                transform.rotation = rotation;
            }
            transform.position = center - rotation * centerOfMass;
            Clear();
        }

        static float Divide(float a, float b) => b > 0f ? a / b : 0f;
    }

    public class Rigidbody : Component
    {
        internal BodyState state;

        public float mass { get; set; } = 1f;
        public Vector3 velocity { get => state.velocity; set => state.velocity = value; }
        public Vector3 angularVelocity { get => state.angularVelocity; set => state.angularVelocity = value; }
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass => transform.position + transform.rotation * centerOfMass;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => state.AddForce(force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => state.AddTorque(torque, mode);

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            state.AddForce(force, mode);
            state.AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint) => state.PointVelocity(worldPoint, worldCenterOfMass);

        internal void Step(float dt)
        {
            if (isKinematic)
            {
                state.Clear();
                return;
            }
            var joint = GetComponent<Joint>();
            if (joint != null && joint.connectedArticulationBody != null)
            {
                // A joint holds the body to the articulation body it connects to.
                state.Clear();
                velocity = joint.connectedArticulationBody.GetPointVelocity(transform.position);
                transform.position += velocity * dt;
                return;
            }
            state.Step(transform, mass, inertiaTensor, inertiaTensorRotation, centerOfMass, useGravity, dt);
        }

        internal override string Show() =>
            $"velocity {velocity}, angular velocity {angularVelocity}, mass {mass}" + (isKinematic ? ", kinematic" : "");
    }
}
