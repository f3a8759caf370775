/*
 * Tilts a flap about local X to follow an InputAxis, from minAngle at -1 to maxAngle at 1, on
 * every change and once at start.
 */
using UnityEngine;

public class Wing : MonoBehaviour
{
    public float minAngle = -30;
    public float maxAngle = 30;

    public InputAxis input;

    public Transform flap;

    // Start is called before the first frame update
    void Start()
    {
        input.changed.AddListener(v =>
        {
            UpdateAngle();
        });
        UpdateAngle();
    }

    void UpdateAngle()
    {
        flap.localRotation = Quaternion.Euler(Mathf.Lerp(minAngle, maxAngle, Mathf.InverseLerp(-1, 1, input.value)), 0, 0);
    }
}
