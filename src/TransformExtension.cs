/*
 * Transform helpers: destroy all children; get or set world position and rotation as one Pose.
 */
using UnityEngine;

public static class TransformExtension
{
    public static void ClearChildren(this Transform transform)
    {
        foreach (Transform child in transform)
        {
            // Destroy takes effect at the end of the frame, so the children remain and are still
            // counted until then.
            Object.Destroy(child.gameObject);
        }
    }

    public static Pose GetPose(this Transform transform)
    {
        return new Pose(transform.position, transform.rotation);
    }

    public static void SetPose(this Transform transform, Pose pose)
    {
        transform.SetPositionAndRotation(pose.position, pose.rotation);
    }
}
