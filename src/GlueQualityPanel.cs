/*
 * Shows glue quality on a slider and a coloured fill. The raw value, written each frame by the
 * joiner, is smoothed before display. Confirm is enabled only when the smoothed value exceeds
 * qualityThreshold, and the Confirm and Cancel methods raise the matching events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GlueQualityPanel : MonoBehaviour
{
    public float qualityThreshold = 0.7f;
    public float currentQuality;

    public Gradient colorGradient;
    public Image fillImage;
    public Button confirmButton;

    public UnityEvent OnGluePressed;
    public UnityEvent OnCancelPressed;

    float smoothedQualityVelocity;//for smoothdamp
    float smoothedQuality;
    Slider slider;

    private void Start()
    {
        currentQuality = 0;
        smoothedQualityVelocity = 0;
        smoothedQuality = 0;
        slider = GetComponentInChildren<Slider>(true);
    }

    private void Update()
    {
        try
        {            
            // Uses a 0.7 second smoothing time on unscaled delta time, so a jump in the raw
            // quality from 0 to 1 shows as a gradual rise and the button enables with a lag.
            smoothedQuality = Mathf.SmoothDamp(smoothedQuality, currentQuality, ref smoothedQualityVelocity, 0.7f, float.PositiveInfinity, Time.unscaledDeltaTime);
            fillImage.color = colorGradient.Evaluate(smoothedQuality);
            slider.value = Mathf.Clamp01(smoothedQuality);
            // The comparison is strict, so a smoothed value exactly at the threshold leaves the
            // button disabled.
            confirmButton.interactable = smoothedQuality > qualityThreshold;
        } catch
        {
            Debug.Log("something happened");
        }
    }

    public void ClearListeners()
    {
        OnGluePressed.RemoveAllListeners();
        OnCancelPressed.RemoveAllListeners();
    }

    public void Confirm()
    {
        OnGluePressed.Invoke();
    }

    public void Cancel()
    {
        OnCancelPressed.Invoke();
    }
}
