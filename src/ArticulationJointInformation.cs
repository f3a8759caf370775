/*
 * A plain value bundle for one articulation joint: its type, its own and parent anchors,
 * reduced-space position and velocity, and X-axis drive.
 */
using UnityEngine;

public struct ArticulationJointInformation
{
    public ArticulationJointType jointType;
    public Vector3 anchorPosition;

    public Quaternion anchorRotation;

    public Vector3 parentAnchorPosition;

    public Quaternion parentAnchorRotation;

    public ArticulationReducedSpace jointPosition;

    public ArticulationReducedSpace jointVelocity;

    public ArticulationDrive xDrive;
}
