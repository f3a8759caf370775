// Stand-in for Unity's Joint and HingeJoint: they only hold their values; nothing is constrained.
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
