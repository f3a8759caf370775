/*
 * Toggles a state when a drag ends on this button. It moves the button out by localSwitchMove or
 * back in, invokes OnSwitch and plays a click on an AudioSource found on the button or a parent.
 */
using UnityEngine;
using UnityEngine.Events;

public class PushButton : Interactable
{
    public bool buttonState = false;
    public Vector3 localSwitchMove = Vector3.forward;
    public UnityEvent OnSwitch;

    public AudioClip switchAudio;
    private AudioSource audio;
    private MeshRenderer renderer;
    private void Start()
    {
        renderer = GetComponent<MeshRenderer>();
        audio = GetComponentInParent<AudioSource>();
    }

    private void Switch()
    {
        buttonState = !buttonState;
        if (buttonState)
        {
            transform.localPosition += localSwitchMove;
        }
        else
        {
            transform.localPosition -= localSwitchMove;
        }
        OnSwitch.Invoke();
        audio.PlayOneShot(switchAudio);

    }

    public override void OnDragEnd(Interactable interactable, RayData data)
    {
        // Acts only when the reported interactable is this button.
        if (interactable == this)
        {
            Debug.Log("switch");
            Switch();
        }
    }
}
