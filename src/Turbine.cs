/*
 * Spins a propeller from an InputAxis and pushes a fluid body along the turbine's up axis. Update
 * eases the propeller speed toward the axis value over reactionTime and turns the visual. While
 * active, FixedUpdate scales maxForce by that speed and by a curve of the body's speed over
 * maxVelocity, then hands the result to SimpleFluidMechanics as its external force.
 */
using UnityEngine;

public class Turbine : MonoBehaviour
{
    public InputAxis rotationSpeed;
    public float maxForce = 1000;
    public float propellerVisualMaxSpeed = 360;
    public float reactionTime = 1;
    public float maxVelocity = 1;
    float forceMultiplier;
    public AnimationCurve normalizedForceOverSpeed;
    float normalizedPropellerSpeed;
    float propellerAcceleration;
    public bool active = false;
    SimpleFluidMechanics fluidObject;
    public Transform propeller;

    public void SetActive(bool a)
    {
        active = a;
    }
    void Start()
    {
        fluidObject = GetComponent<SimpleFluidMechanics>();
    }

    // Update is called once per frame
    void Update()
    {
        normalizedPropellerSpeed = Mathf.SmoothDamp(normalizedPropellerSpeed, rotationSpeed.value, ref propellerAcceleration, reactionTime);

        propeller.Rotate(0, 0, Time.deltaTime * normalizedPropellerSpeed * propellerVisualMaxSpeed, Space.Self);
    }
    void FixedUpdate()
    {
        if (active)
        {
            forceMultiplier = normalizedForceOverSpeed.Evaluate(Mathf.Clamp01(fluidObject.ab.velocity.magnitude / maxVelocity));
            fluidObject.externalForce = transform.up * maxForce * forceMultiplier * normalizedPropellerSpeed;
        }
    }
}
