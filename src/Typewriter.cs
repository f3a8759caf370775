/*
 * Animates a TextMeshPro text toward a target string. SetString starts a coroutine that deletes
 * characters back to where the shown and target strings first differ, then types the rest, waiting
 * a delay after each step. Update writes the shown string every frame and, when blinking is on,
 * adds a cursor for half of each second. Setting the same target again only updates the blink
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshProUGUI))]
public class Typewriter : MonoBehaviour
{
    public TextMeshProUGUI textfield;

    private string targetString;
    private string currentString;
    private string shownString;

    public float typeDelay = 0.05f;
    public float deleteDelay = 0.02f;


    private void Awake()
    {
        textfield = GetComponent<TextMeshProUGUI>();
        shownString = "";
    }

    private bool cursorBlinking;
    public void SetString(string s, bool blink = false)
    {
        cursorBlinking = blink;

        if(targetString == s)
        {
            return;
        }

        targetString = s;
        // Stopping by name halts a run still in progress, and the new run continues from whatever
        // text is shown at that moment.
        StopCoroutine("Typewrite");
        StartCoroutine("Typewrite");
    }

    public void Update()
    {
        if (cursorBlinking)
        {
            textfield.text = (Time.time % 1.0f > 0.5f) ? shownString : (shownString + "_");
        }
        else
        {
            textfield.text = shownString;
        }
    }

    IEnumerator Typewrite()
    {
        currentString = shownString;
        char[] currentChars = currentString.ToCharArray();
        char[] newChars = targetString.ToCharArray();
        int equalUntilIndex = 0;
        for (int i = 0; i < currentChars.Length && i < newChars.Length; i++)
        {
            equalUntilIndex = i;
            if (currentChars[i] != newChars[i])
            {
                break;
            }
        }

        for (int i = currentString.Length; i >= equalUntilIndex; i--)
        {
            shownString = currentString.Substring(0, i);
            yield return new WaitForSeconds(deleteDelay);
        }

        for (int i = equalUntilIndex + 1; i <= newChars.Length; i++)
        {
            shownString = targetString.Substring(0, i);
            yield return new WaitForSeconds(typeDelay);
        }

        yield return null;
    }
}
