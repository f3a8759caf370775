/*
 * Maps two named input axes to the local rotations of two control transforms. Each rotation is
 * blended between a normal and a brake Euler pose. Pressing P loads a scene by name.
 */
using UnityEngine;

public class Glider : MonoBehaviour
{
    public string leftAxis, rightAxis;
    public Transform leftCP, rightCP;

    public Vector3 normalEulerLeft, normalEulerRight, brakeEulerLeft, brakeEulerRight;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P)) 
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Peldaria");
        }

        // The axis is negated, then mapped from -1..1 to 0..1. A full negative input (-1) gives 1,
        // the full brake pose, and a centred axis gives 0.5.
        float left = Mathf.InverseLerp(-1f, 1f, -Input.GetAxis(leftAxis));
        float right = Mathf.InverseLerp(-1f, 1f, -Input.GetAxis(rightAxis));

        leftCP.localRotation = Quaternion.Euler(Vector3.Lerp(normalEulerLeft, brakeEulerLeft, left));
        rightCP.localRotation = Quaternion.Euler(Vector3.Lerp(normalEulerRight, brakeEulerRight, right));
    }
}
