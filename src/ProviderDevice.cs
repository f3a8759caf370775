/*
 * Power source: maxOutput is its limit, and power is the output PoweredSystem assigns it each
 * frame.
 */
using UnityEngine;

public class ProviderDevice : MonoBehaviour
{
    public float power;
    public float maxOutput = 10f;
}
