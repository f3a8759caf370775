/*
 * Power consumer: maxInput is its demand, and power is what PoweredSystem grants it each frame.
 */
using UnityEngine;

public class ConsumerDevice : MonoBehaviour
{
    public float power;
    public float maxInput = 8f;
}
