/*
 * Types a message into a text box when an object tagged Player enters this trigger. It raises
 * onLineFinished once the full text is shown, then hides the box after displayDuration seconds.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class TriggerText : MonoBehaviour
{
    [Header("UI Elements")]
    public GameObject textBox;
    public TMP_Text displayText;
    [TextArea] public string message;
    [Header("Settings")]
    public float typingSpeed = 0.05f;
    public float displayDuration = 1f;

    [Header("Events")]
    public UnityEvent onLineFinished; // Event that triggers when the full line is displayed

    private bool isTyping = false;

    void OnTriggerEnter(Collider other)
    {
        // isTyping stays true through the display wait, so entering again before the box hides
        // does not restart the text.
        if (other.CompareTag("Player") && !isTyping)
        {
            StartCoroutine(ShowText());
        }
    }

    IEnumerator ShowText()
    {
        isTyping = true;

        textBox.SetActive(true);
        displayText.text = "";

        foreach (char letter in message)
        {
            displayText.text += letter;
            // Each letter waits typingSpeed in scaled time, so 20 letters at 0.05 take about one
            // second.
            yield return new WaitForSeconds(typingSpeed);
        }

        // Trigger the event when full line is displayed
        onLineFinished?.Invoke();

        yield return new WaitForSeconds(displayDuration);
        textBox.SetActive(false);
        isTyping = false;
    }

}
