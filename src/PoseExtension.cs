/*
 * Blends two poses by t: position linearly, rotation by spherical interpolation.
 */
using UnityEngine;

public static class PoseExtension
{
    public static Pose LerpPose(this Pose from, Pose to, float t)
    {
        return new Pose(Vector3.Lerp(from.position, to.position, t), Quaternion.Slerp(from.rotation, to.rotation, t));
    }
}
