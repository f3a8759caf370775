/*
 * Balances a power network each frame. It sums provider output limits, consumer demands and
 * battery limits, then assigns every device a power level. When demand meets or exceeds supply,
 * providers run at full output, batteries cover the shortfall, and consumers are scaled down
 * uniformly. When supply exceeds demand, consumers get their full demand, the surplus charges
 * batteries, and providers are scaled down uniformly. Device lists are gathered once in Start, so
 * devices added later are ignored.
 */
using UnityEngine;
using UnityEngine.UIElements;

public class PoweredSystem : MonoBehaviour
{
    ConsumerDevice[] consumers;
    ProviderDevice[] providers;
    BatteryDevice[] batteries;
    
    void Start()
    {
        // Capping the frame rate at 10 also limits how often the balance runs.
        Application.targetFrameRate = 10;
        consumers = FindObjectsOfType<ConsumerDevice>();
        providers = FindObjectsOfType<ProviderDevice>();
        batteries = FindObjectsOfType<BatteryDevice>();
    }

    void Update()
    {
        float totalMaxOutput = 0f;
        float totalMaxInput = 0f;
        float totalBatteryOutput = 0f;
        float totalBatteryInput = 0f;

        foreach (BatteryDevice battery in batteries)
        {
            totalBatteryOutput += battery.maxOutput;
            totalBatteryInput += battery.maxInput;
        }
        foreach (ProviderDevice provider in providers)
        {
            totalMaxOutput += provider.maxOutput;
        }
        foreach (ConsumerDevice consumer in consumers)
        {
            totalMaxInput += consumer.maxInput;
        }
        if (totalMaxOutput <= totalMaxInput)
        {
            // Batteries cover the shortfall up to their combined limit. For example, providers 10,
            // consumers 16 and batteries 4 give a battery output of 4 and an actual output of 14.
            // The consumer scalar is then 14/16 = 0.875 and the battery scalar 4/4 = 1.
            float actualBatteryOutput = Mathf.Clamp(totalMaxInput - totalMaxOutput, 0f, totalBatteryOutput);
            float totalActualOutput = (totalMaxOutput + actualBatteryOutput);
            float outputScalar = totalActualOutput / totalMaxInput;
            float scalarBattery = actualBatteryOutput / totalBatteryOutput;
            // Zero capacity gives 0/0 and so NaN, for instance when there are no batteries or no
            // demand. NaN is mapped to 0.
            if (float.IsNaN(scalarBattery)) scalarBattery = 0f;
            if (float.IsNaN(outputScalar)) outputScalar = 0f;
            foreach (ProviderDevice provider in providers)
            {
                provider.power = provider.maxOutput;
            }
            foreach (ConsumerDevice consumer in consumers)
            {
                consumer.power = consumer.maxInput * outputScalar;
            }
            foreach (BatteryDevice battery in batteries)
            {
                // A positive powerOutput drains the battery in BatteryDevice.Update.
                battery.powerOutput = battery.maxOutput * scalarBattery;
            }
        }
        else
        {
            // Surplus branch: batteries absorb the excess up to their combined input limit. For
            // example, providers 20, consumers 8 and battery input 5 give 5 absorbed and an actual
            // input of 13. The provider scalar is then 13/20 = 0.65.
            float actualBatteryInput = Mathf.Clamp(totalMaxOutput - totalMaxInput, 0f, totalBatteryInput);
            float totalActualInput = (totalMaxInput + actualBatteryInput);
            float inputScalar = totalActualInput / totalMaxOutput;
            float scalarBattery = actualBatteryInput / totalBatteryInput;
            if (float.IsNaN(scalarBattery)) scalarBattery = 0f;
            if (float.IsNaN(inputScalar)) inputScalar = 0f;
            foreach (ProviderDevice provider in providers)
            {
                provider.power = provider.maxOutput * inputScalar;
            }
            foreach (ConsumerDevice consumer in consumers)
            {
                consumer.power = consumer.maxInput;
            }
            foreach (BatteryDevice battery in batteries)
            {
                // The negated value makes BatteryDevice.Update raise the charge instead of
                // lowering it.
                battery.powerOutput = -battery.maxInput * scalarBattery;
            }
        }
    }
}
