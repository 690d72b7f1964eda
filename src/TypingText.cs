/*
 * Steps through linesWithEvents one line at a time after StartConversation, either typing each
 * line or, with the effect off, setting it at once. While a conversation is active, Space, Return
 * or keypad Enter finishes a line that is still typing or shows the next one. currentLineIndex
 * points at the next line to show, and it moves forward only after a line is complete, just after
 * that line's event.
 */
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class LineEvent
{
    public string lineText;           // The text content for this line.
    public UnityEngine.Events.UnityEvent onLineFinished; // Event triggered after this line is fully displayed.
}

public class TypingText : MonoBehaviour
{
    [Header("References")]
    public TMP_Text textMeshPro; // Assign the TextMeshPro component.

    [Header("Typing Settings")]
    public bool enableTypingEffect = true; // Toggle for typing effect.
    public float typingSpeed = 0.05f;      // Adjust typing speed.

    [Header("Text Lines With Events")]
    public List<LineEvent> linesWithEvents = new List<LineEvent>();

    private int currentLineIndex = 0;
    private Coroutine typingCoroutine;
    private bool isTyping = false;
    private bool conversationActive = false;

    void Update()
    {
        if (!conversationActive) return;

        // Support KeyCode.Space, KeyCode.Return and KeyCode.KeypadEnter.
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
        {
            // isTyping decides whether a press completes or advances; TypeLine clears it when it
            // finishes on its own.
            if (isTyping)
            {
                // Skip typing and show the full current line.
                StopTypingInstantly();
            }
            else
            {
                ShowNextLine();
            }
        }
    }

    public void StartConversation()
    {
        currentLineIndex = 0;
        conversationActive = true;
        ShowNextLine();
    }

    void StopTypingInstantly()
    {
        // Stopping the coroutine skips its own event and increment, so this method does both, and
        // each line's event fires once.
        StopCoroutine(typingCoroutine);
        typingCoroutine = null;
        textMeshPro.text = linesWithEvents[currentLineIndex].lineText;
        isTyping = false;
        linesWithEvents[currentLineIndex].onLineFinished?.Invoke();
        currentLineIndex++;
    }

    void ShowNextLine()
    {
        if (currentLineIndex >= linesWithEvents.Count)
        {
            EndConversation();
            return;
        }

        // Cancels typing still in progress, for example when StartConversation is called again
        // mid-line.
        if (typingCoroutine != null)
            StopCoroutine(typingCoroutine);

        LineEvent currentLine = linesWithEvents[currentLineIndex];

        if (enableTypingEffect)
        {
            typingCoroutine = StartCoroutine(TypeLine(currentLine));
        }
        else
        {
            textMeshPro.text = currentLine.lineText;
            currentLine.onLineFinished?.Invoke();
            // Without the effect, the event fires and the index moves on at once, so each press
            // shows one whole line.
            currentLineIndex++;
        }
    }

    IEnumerator TypeLine(LineEvent lineEvent)
    {
        isTyping = true;
        textMeshPro.text = "";

        foreach (char letter in lineEvent.lineText)
        {
            textMeshPro.text += letter;
            yield return new WaitForSeconds(typingSpeed);
        }

        isTyping = false;
        typingCoroutine = null;

        // Invoke the UnityEvent for this line.
        lineEvent.onLineFinished?.Invoke();

        // Prepare for the next line.
        currentLineIndex++;
    }

    void EndConversation()
    {
        // Only the flag changes; the text keeps showing the last line.
        conversationActive = false;
        Debug.Log("Conversation ended.");
    }
}
