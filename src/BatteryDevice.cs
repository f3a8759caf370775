/*
 * Tracks a battery's charge and, each frame, derives its current input and output power limits
 * from curves sampled at the charge fraction.
 */
using UnityEngine;

public class BatteryDevice : MonoBehaviour
{

    public float maxCharge = 100f;
    public float charge = 100f;
    public float ratedInput = 5f;
    public float ratedOutput = 5f;
    public float maxInput;
    public float maxOutput;
    public AnimationCurve dischargeCurve;
    public AnimationCurve chargeCurve;

    public float powerOutput;

    // Update is called once per frame
    void Update()
    {
        // Charge falls by powerOutput per second. A negative powerOutput, set by PoweredSystem
        // while charging, raises it instead. The result is clamped to 0..maxCharge.
        charge = Mathf.Clamp(charge - powerOutput * Time.deltaTime, 0f, maxCharge);
        // Both curves are sampled at a charge fraction of 0..1. For example, a charge of 50 out of
        // 100 samples at 0.5.
        float dischargeFactor = dischargeCurve.Evaluate(charge / maxCharge);
        float chargeFactor = chargeCurve.Evaluate(charge / maxCharge);
        maxOutput = ratedOutput * dischargeFactor;
        maxInput = ratedInput * chargeFactor;
    }
}
