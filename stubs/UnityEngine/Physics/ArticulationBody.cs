// Stand-in for Unity's ArticulationBody and its joint types: the root link integrates like a Rigidbody and the
// other links are placed by their joints; it leaves out collision response (bodies pass through each other),
// link masses beyond the root, joint drives, limits, damping, prismatic and spherical motion.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum ArticulationJointType
    {
        FixedJoint = 0,
        PrismaticJoint = 1,
        RevoluteJoint = 2,
        SphericalJoint = 3
    }

    public struct ArticulationDrive
    {
    }

    public struct ArticulationReducedSpace
    {
        float a, b, c;
        public int dofCount;

        public ArticulationReducedSpace(float a) : this(a, 0f, 0f) => dofCount = 1;
        public ArticulationReducedSpace(float a, float b) : this(a, b, 0f) => dofCount = 2;

        public ArticulationReducedSpace(float a, float b, float c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
            dofCount = 3;
        }

        public float this[int i]
        {
            get
            {
                Check(i);
                return i == 0 ? a : i == 1 ? b : c;
            }
        }

        void Check(int i)
        {
            if (i < 0 || i >= dofCount)
            {
                throw new IndexOutOfRangeException($"Index {i} is outside the {dofCount} degrees of freedom.");
            }
        }

        /// The same values for a joint with count degrees of freedom (missing ones are 0).
        internal ArticulationReducedSpace Resize(int count) => new ArticulationReducedSpace(
            dofCount > 0 ? a : 0f, dofCount > 1 ? b : 0f, dofCount > 2 ? c : 0f) { dofCount = count };

        internal string Text() => "(" + string.Join(", ", new[] { a, b, c }.Take(dofCount).Select(v => v.ToString("F2"))) + ")";
    }

    public class ArticulationBody : Behaviour
    {
        internal BodyState state;
        ArticulationReducedSpace position, speed;

        public float mass { get; set; } = 1f;
        public Vector3 inertiaTensor { get; set; } = Vector3.one;
        public Quaternion inertiaTensorRotation { get; set; } = Quaternion.identity;
        public bool useGravity { get; set; } = true;
        public bool immovable { get; set; }
        public float sleepThreshold { get; set; } = 0.005f;
        public ArticulationJointType jointType { get; set; } = ArticulationJointType.FixedJoint;
        public Vector3 anchorPosition { get; set; }
        public Quaternion anchorRotation { get; set; } = Quaternion.identity;
        public Vector3 parentAnchorPosition { get; set; }
        public Quaternion parentAnchorRotation { get; set; } = Quaternion.identity;
        public ArticulationDrive xDrive { get; set; }
        public Vector3 worldCenterOfMass => transform.position;

        public ArticulationReducedSpace jointPosition { get => position.Resize(dofCount); set => position = value; }
        public ArticulationReducedSpace jointVelocity { get => speed.Resize(dofCount); set => speed = value; }

        int dofCount => isRoot ? 0 : jointType == ArticulationJointType.FixedJoint ? 0
            : jointType == ArticulationJointType.SphericalJoint ? 3 : 1;

        public bool isRoot => parentLink == null;

        internal ArticulationBody parentLink
        {
            get
            {
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var body = t.GetComponent<ArticulationBody>();
                    if (body != null)
                    {
                        return body;
                    }
                }
                return null;
            }
        }

        ArticulationBody root
        {
            get
            {
                var body = this;
                for (var p = parentLink; p != null; p = p.parentLink)
                {
                    body = p;
                }
                return body;
            }
        }

        public Vector3 velocity
        {
            get => isRoot ? state.velocity : GetPointVelocity(worldCenterOfMass);
            set => state.velocity = value;
        }

        public Vector3 angularVelocity
        {
            get => root.state.angularVelocity;
            set => state.angularVelocity = value;
        }

        public void TeleportRoot(Vector3 position, Quaternion rotation)
        {
            if (isRoot)
            {
                transform.SetPositionAndRotation(position, rotation);
            }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isRoot)
            {
                state.AddForce(force, mode);
            }
            else
            {
                root.AddForceAtPosition(force, worldCenterOfMass, mode);
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            var body = root;
            body.state.AddForce(force, mode);
            body.state.AddTorque(Vector3.Cross(position - body.worldCenterOfMass, force), mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => root.state.AddTorque(torque, mode);

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            var body = root;
            return body.state.PointVelocity(worldPoint, body.worldCenterOfMass);
        }

        internal void StepRoot(float dt)
        {
            if (immovable)
            {
                state = default;
                return;
            }
            state.Step(transform, mass, inertiaTensor, inertiaTensorRotation, Vector3.zero, useGravity, dt);
        }

        /// Puts this link's anchor frame on its parent's anchor frame, turned by a revolute joint's position.
        internal void Place(float dt)
        {
            state.Clear();
            Quaternion joint = Quaternion.identity;
            if (jointType == ArticulationJointType.RevoluteJoint)
            {
                float angle = jointPosition[0] + jointVelocity[0] * dt;
                position = new ArticulationReducedSpace(angle);
                joint = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, Vector3.right);
            }
            Transform parent = parentLink.transform;
            Quaternion rotation = parent.rotation * parentAnchorRotation * joint * Quaternion.Inverse(anchorRotation);
            transform.SetPositionAndRotation(
                parent.TransformPoint(parentAnchorPosition) - rotation * Vector3.Scale(anchorPosition, transform.lossyScale),
                rotation);
        }

        internal override string Show() =>
            (isRoot ? (immovable ? "immovable root" : "root") : $"{jointType} at {jointPosition.Text()}, speed {jointVelocity.Text()}")
            + $", velocity {velocity}, angular velocity {angularVelocity}, mass {mass}";
    }
}
