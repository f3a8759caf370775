using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sits on follow; while Fire1 is held the mouse turns it about its up and right axes, and on release
/// its rotation relative to snapTarget snaps to the nearest 90 degrees on each axis. Every turn is
/// reported through OnRotate as a world axis and an angle in degrees.
/// </summary>
public class RotateManipulator : MonoBehaviour
{
    public Transform follow;
    public Transform snapTarget;
    public float sensitivity = 2f;
    public UnityEvent<Vector3, float> OnRotate = new UnityEvent<Vector3, float>();

    private void Update()
    {
        if (follow == null)
        {
            return;
        }
        transform.SetPositionAndRotation(follow.position, follow.rotation);

        if (Input.GetButton("Fire1"))
        {
            float x = Input.GetAxis("Mouse X") * sensitivity;
            float y = Input.GetAxis("Mouse Y") * sensitivity;
            if (x != 0)
            {
                OnRotate.Invoke(follow.up, -x);
            }
            if (y != 0)
            {
                OnRotate.Invoke(follow.right, y);
            }
        }

        if (Input.GetButtonUp("Fire1") && snapTarget != null)
        {
            Snap();
        }
    }

    private void Snap()
    {
        Vector3 relative = (Quaternion.Inverse(snapTarget.rotation) * follow.rotation).eulerAngles;
        Quaternion snapped = snapTarget.rotation * Quaternion.Euler(Round90(relative.x), Round90(relative.y), Round90(relative.z));
        (snapped * Quaternion.Inverse(follow.rotation)).ToAngleAxis(out float angle, out Vector3 axis);
        if (angle > 0.01f)
        {
            OnRotate.Invoke(axis, angle);
        }
    }

    private static float Round90(float angle)
    {
        return Mathf.Round(angle / 90f) * 90f;
    }

    public void Dispose()
    {
        OnRotate.RemoveAllListeners();
        gameObject.SetActive(false);
    }
}
