/*
 * Animates a TextMeshPro text by showing one character at a time in each assigned font. It does
 * this by wrapping that character in a font rich-text tag, with the text captured in Awake as the
 * base. The coroutine steps through every font for one character and then moves to the next
 * character. At the end it either wraps around or stops and restores the original text.
 */
using System.Collections;
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TMP_Text))]
public class LetterFontCycler : MonoBehaviour
{
    public TMP_FontAsset[] fonts;
    public float delay = 0.08f;
    public bool loop = true;

    private TMP_Text text;
    private string originalText;

    void Awake()
    {
        text = GetComponent<TMP_Text>();
        // Captured once, so later edits to the text are overwritten by the cycle.
        originalText = text.text;
    }

    void Start()
    {
        if (fonts == null || fonts.Length == 0)
        {
            Debug.LogWarning("Assign some fonts!");
            return;
        }

        StartCoroutine(RunCycle());
    }

    IEnumerator RunCycle()
    {
        int charIndex = 0;
        int fontIndex = 0;

        while (true)
        {
            string textWithTags = "";

            for (int i = 0; i < originalText.Length; i++)
            {
                char c = originalText[i];

                if (i == charIndex)
                {
                    var font = fonts[fontIndex];
                    textWithTags += $"<font=\"{font.name}\">{c}</font>";
                }
                else
                {
                    textWithTags += c;
                }
            }

            text.text = textWithTags;
            yield return new WaitForSeconds(delay);

            fontIndex++;
            if (fontIndex >= fonts.Length)
            {
                fontIndex = 0;
                charIndex++;

                // With 3 fonts and a 5-character text, one pass takes 15 steps of delay seconds
                // each.
                if (charIndex >= originalText.Length)
                {
                    if (loop)
                        charIndex = 0;
                    else
                        break;
                }
            }
        }

        text.text = originalText;
    }
}
