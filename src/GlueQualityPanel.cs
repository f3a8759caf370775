using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GlueQualityPanel : MonoBehaviour
{
    /// <summary>
    /// Confirm is enabled only above this smoothed quality.
    /// </summary>
    public float qualityThreshold = 0.7f;
    public float currentQuality;

    public Gradient colorGradient;
    public Image fillImage;
    public Button confirmButton;

    public UnityEvent OnGluePressed;
    public UnityEvent OnCancelPressed;

    float q_v;//for smoothdamp
    float q;
    Slider slider;

    private void Start()
    {
        currentQuality = 0;
        q_v = 0;
        q = 0;
        slider = GetComponentInChildren<Slider>(true);
    }

    private void Update()
    {
        try
        {            
            // Unscaled time is used, so the bar still smooths while the game is paused.
            q = Mathf.SmoothDamp(q, currentQuality, ref q_v, 0.7f, float.PositiveInfinity, Time.unscaledDeltaTime);
            fillImage.color = colorGradient.Evaluate(q);
            slider.value = Mathf.Clamp01(q);
            confirmButton.interactable = q > qualityThreshold;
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
