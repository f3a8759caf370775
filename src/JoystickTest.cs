using UnityEngine;

/// <summary>
/// Logs each named axis every frame, numbered from 1.
/// </summary>
public class JoystickTest : MonoBehaviour
{
    public string[] axes;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        int i = 0;
        foreach (string s in axes)
        {
            i += 1;
            // Axis names missing from the input settings make GetAxis throw.
            Debug.Log($"Axis {i}: {Input.GetAxis(s)}");
        }
    }
}
