/*
 * Points the child free-look camera at a target and shows or hides the child rotate manipulator,
 * binding the manipulator to a transform to follow.
 */
using Cinemachine;
using UnityEngine;


public class GlueCameraHelper : MonoBehaviour
{
    CinemachineFreeLook freeLook;
    public RotateManipulator rotateManipulator;

    Transform cameraTarget;

    public void SetCameraTarget(Transform cameraTarget)
    {
        this.cameraTarget = cameraTarget;
        // The search includes inactive children, so the camera is found even while it is disabled.
        freeLook = GetComponentInChildren<CinemachineFreeLook>(true);
        freeLook.Follow = cameraTarget;
        freeLook.LookAt = cameraTarget;
    }

    public void DeactivateManipulator()
    {
        rotateManipulator = GetComponentInChildren<RotateManipulator>(true);
        rotateManipulator.gameObject.SetActive(false);
    }

    public void ActivateManipulator(Transform follow)
    {
        // The lookup is repeated on each call and overwrites the public field, so it always refers
        // to the child manipulator.
        rotateManipulator = GetComponentInChildren<RotateManipulator>(true);
        rotateManipulator.gameObject.SetActive(true);
        rotateManipulator.follow = follow;
    }
}
