using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Lowers the hand out of view over hideDuration while hideHandheld is set and raises it again when
/// cleared; isHidden is invoked on every frame the hand is fully down.
/// </summary>
public class ShakyHand : MonoBehaviour
{
    public bool hideHandheld;
    public float hideDuration = 0.3f;
    public Vector3 hiddenOffset = new Vector3(0, -0.5f, 0);
    public UnityEvent isHidden = new UnityEvent();
    public float hidden;
    private Vector3 shownPosition;

    private void Start()
    {
        shownPosition = transform.localPosition;
    }

    private void Update()
    {
        hidden = Mathf.MoveTowards(hidden, hideHandheld ? 1 : 0, Time.deltaTime / hideDuration);
        transform.localPosition = shownPosition + hiddenOffset * hidden;
        if (hidden >= 1)
        {
            isHidden.Invoke();
        }
    }
}
