/*
 * Saves and restores an ArticulationBody's joint setup and motion state through a GameDataWriter
 * and GameDataReader. Write emits the anchors, the joint type as its enum name, the joint position
 * and velocity, then the world pose and the linear and angular velocity. Read must take the same
 * values in the same order, and applies the pose and velocities only to the root body.
 */
using System;
using UnityEngine;

public static class ArticulationPersistenceExtensions
{
    public static void Write(this ArticulationBody ab, GameDataWriter writer)
    {
        writer.Write(ab.anchorPosition);
        writer.Write(ab.anchorRotation);
        writer.Write(ab.parentAnchorPosition);
        writer.Write(ab.parentAnchorRotation);
        writer.Write(ab.jointType.ToString());
        writer.Write(ab.jointPosition);
        writer.Write(ab.jointVelocity);
        writer.Write(ab.transform.position);
        writer.Write(ab.transform.rotation);
        writer.Write(ab.velocity);
        writer.Write(ab.angularVelocity);
    }

    public static void Read(this ArticulationBody ab, GameDataReader reader)
    {
        ab.anchorPosition = reader.ReadVector3();
        ab.anchorRotation = reader.ReadQuaternion();
        ab.parentAnchorPosition = reader.ReadVector3();
        ab.parentAnchorRotation = reader.ReadQuaternion();
        // Parses the name that Write stored; a string that names no ArticulationJointType makes
        // Enum.Parse throw.
        ab.jointType = (ArticulationJointType)Enum.Parse(typeof(ArticulationJointType), reader.ReadString());
        ab.jointPosition = reader.ReadArticulationReducedSpace();
        ab.jointVelocity = reader.ReadArticulationReducedSpace();
        // All four values are read even when they are not applied, so the reader stays aligned
        // with whatever follows this body in the stream.
        Vector3 position = reader.ReadVector3();
        Quaternion rotation = reader.ReadQuaternion();
        Vector3 velocity = reader.ReadVector3();
        Vector3 angularVelocity = reader.ReadVector3();
        if (ab.isRoot)
        {
            ab.TeleportRoot(position, rotation);
            ab.velocity = velocity;
            ab.angularVelocity = angularVelocity;
        }
    }

}
