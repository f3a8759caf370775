using UnityEngine;

public class JointInfo : MonoBehaviour
{
    ArticulationBody ab;
    public float jointPosition;
    public float jointVelocity;

    // Start is called before the first frame update
    void Start()
    {
        ab = GetComponent<ArticulationBody>();
    }

    // Update is called once per frame
    void Update()
    {
        // Only revolute joints are read; they have one degree of freedom, so index 0 is the whole
        // joint state.
        if(ab.jointType == ArticulationJointType.RevoluteJoint)
        {
            jointPosition = ab.jointPosition[0];
            jointVelocity = ab.jointVelocity[0];
        }
    }
}
