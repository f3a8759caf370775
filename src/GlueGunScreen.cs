/*
 * Plays a sound and blinks a warning panel in place of the quality panel for warningDuration
 * seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlueGunScreen : MonoBehaviour
{
    public GameObject qualityPanel;
    public GameObject warningPanel;
    public float warningDuration;
    public AnimationCurve blink;
    public AudioSource audioSource;

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    public void ShowWarning()
    {
        audioSource.Play();
        // Stopping running coroutines means that restarting the warning cancels an earlier blink,
        // so two blinks never compete over the panels.
        StopAllCoroutines();
        StartCoroutine(ExecuteWarning());
    }

    IEnumerator ExecuteWarning()
    {
        qualityPanel.SetActive(false);
        warningPanel.SetActive(true);
        float t = 0;
        while (t < 1)
        {
            // t runs from 0 to 1 over warningDuration of unscaled time. The panel is shown while
            // the blink curve is above 0.5.
            t += Time.unscaledDeltaTime / warningDuration;
            warningPanel.SetActive(blink.Evaluate(t) > 0.5f);

            yield return null;
        }
        qualityPanel.SetActive(true);
        warningPanel.SetActive(false);
    }
}
