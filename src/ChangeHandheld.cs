/*
 * Switches the active handheld object when a number key 1 to 4 is pressed, but only after
 * ShakyHand reports that the current one is hidden. Update turns a key press into an index.
 * SwitchTo raises ShakyHand's hide flag and registers a one-shot listener on its isHidden event.
 * That listener deactivates current, activates next, stores the new index and lowers the flag
 * again.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChangeHandheld : MonoBehaviour
{
    public ShakyHand shakyHand;
    public Handheld[] handhelds;
    public Handheld current;
    public int currentIndex;
    public Handheld next;
    private List<KeyCode> keyCodes;
    // Start is called before the first frame update
    private void Start()
    {
        handhelds = GetComponentsInChildren<Handheld>(true);
        keyCodes = new List<KeyCode>()
        {
            KeyCode.Alpha1,
            KeyCode.Alpha2,
            KeyCode.Alpha3,
            KeyCode.Alpha4
        };

        SwitchTo(currentIndex);
    }

    // Update is called once per frame
    private void Update()
    {
        int index = 0;
        // The key's position in the list is the handheld index, so Alpha1 selects handhelds[0].
        keyCodes.ForEach(keyCode =>
        {
            if (Input.GetKeyDown(keyCode))
            {
                SwitchTo(index);
            }

            index++;
        });
    }

    private void SwitchTo(int index)
    {
        // Selecting the handheld already shown does nothing, so no hide animation is started.
        if(index == currentIndex)
        {
            return;
        }

        next = handhelds[index];
        shakyHand.hideHandheld = true;
        // Clearing first means a second key press before the hide finishes replaces the pending
        // target instead of stacking another swap.
        shakyHand.isHidden.RemoveAllListeners();
        shakyHand.isHidden.AddListener(() => 
        {
            current.gameObject.SetActive(false);
            next.gameObject.SetActive(true);
            current = next;
            currentIndex = index;
            shakyHand.hideHandheld = false;
            shakyHand.isHidden.RemoveAllListeners();
        });
    }
}
