// Stand-in for Unity's Joint and HingeJoint: they hold their values; Rigidbody's step holds a body
// with a joint to the articulation body it connects to.
namespace UnityEngine
{
    public class Joint : Component
    {
        public ArticulationBody connectedArticulationBody { get; set; }
        public Vector3 axis { get; set; } = Vector3.right;
    }

    public class HingeJoint : Joint
    {
    }
}
