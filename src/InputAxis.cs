using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A value from -1 to 1 that controls drive; listeners hear every change.
/// </summary>
public class InputAxis : MonoBehaviour
{
    public float value;
    public UnityEvent<float> changed = new UnityEvent<float>();

    public void SetValue(float value)
    {
        this.value = value;
        changed.Invoke(value);
    }
}
