/*
 * Runs branching conversations. StartConversation looks up a conversation by name, queues its
 * lines and shows the dialogue UI. DisplayNextLine then types each line out character by character
 * through the TypeSentence coroutine. While a finished line is on screen, Update advances on Space
 * or Return unless the line requires a reaction. CheckReaction tests each reaction of the current
 * line for held key combinations and for repeated mouse nods or shakes. A triggered reaction
 * starts the good or bad conversation it names, which replaces the queue. Hold timers and gesture
 * counters live on the Reaction objects and are reset together after any trigger.
 */
using System.Linq;
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.Events;

public class DialogueManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake only when empty, so a second manager keeps running but is not reachable through
    /// Instance.
    /// </summary>
    public static DialogueManager Instance;

    [Header("Events")]
    public UnityEvent<string> onConversationStarted;
    public UnityEvent onConversationEnded;

    [Header("Speaker UI")]
    public GameObject speakerUI;
    public TMP_Text speakerNameText;
    public GameObject dialogueUI;
    public TMP_Text dialogueText;
    public float typeSpeed = 0.03f;

    public float horizontalRange = 200f;
    public float verticalRange = 200f;

    public enum MouseDir { None, Up, Down, Left, Right }

    [System.Serializable]
    public class Reaction
    {
        public string expectedKeys;
        public bool requireShift;
        public bool requireCtrl;
        public bool requireAlt;
        /// <summary>
        /// Seconds the combination must stay held; 0 triggers on the first frame it is down.
        /// </summary>
        public float holdTime;
        [HideInInspector] public float holdTimer;
        public string nextConversationName;

        public string badKeys;
        public bool badRequireShift;
        public bool badRequireCtrl;
        public bool badRequireAlt;
        public float badHoldTime;
        [HideInInspector] public float badHoldTimer;
        public string badConversationName;

        public bool allowGoodNodGesture;
        public bool allowGoodShakeGesture;
        public bool allowBadNodGesture;
        public bool allowBadShakeGesture;

        /// <summary>
        /// Compared against twice this value in reversals, so the default of 3 needs six reversals,
        /// for example Up, Down, Up, Down, Up, Down, Up.
        /// </summary>
        public int gestureRepeatNeeded = 3;
        /// <summary>
        /// The gesture timer is reset on each counted reversal, so the count starts over only after
        /// this long without one.
        /// </summary>
        public float gestureTimeout = 1.2f;

        [HideInInspector] public int gestureCount;
        [HideInInspector] public MouseDir lastDir;
        [HideInInspector] public float gestureTimer;
    }

    [System.Serializable]
    public class DialogueLine
    {
        [TextArea]
        public string text;
        public List<Reaction> reactions;
        public UnityEvent onLineStarted;
        public bool requireReaction = false;
    }

    [System.Serializable]
    public class Conversation
    {
        public string conversationName;
        public string speakerName;
        public List<DialogueLine> lines;
    }

    public List<Conversation> conversations = new List<Conversation>();

    private Queue<DialogueLine> currentLines;
    private DialogueLine currentLine;
    private bool isTyping = false;

    void Awake()
    {
        if (Instance == null)
            Instance = this;

        currentLines = new Queue<DialogueLine>();
        if (dialogueUI != null)
            dialogueUI.SetActive(false);
    }

    void Update()
    {
        // Input is ignored while time is stopped, and the typing coroutine's WaitForSeconds is
        // paused as well.
        if (Time.timeScale == 0) return;

        // Nothing is read while a line is still typing, so a line can be neither advanced nor
        // reacted to before it is fully shown.
        if (!dialogueUI.activeSelf || isTyping) return;

        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return))
        {
            if (currentLine == null || !currentLine.requireReaction)
            {
                DisplayNextLine();
            }
        }

        // Runs even for lines that do not require a reaction, so an optional reaction can branch
        // away before the player advances.
        CheckReaction();
    }

    void CheckReaction()
    {
        if (currentLine == null || currentLine.reactions == null) return;

        Reaction triggeredReaction = null;
        bool isBadReaction = false;

        foreach (var reaction in currentLine.reactions)
        {
            // Both checks write into the same pair of results. A reaction that triggers later in
            // the list replaces an earlier one, except that a good key combination is ignored once
            // a bad result is set in that frame.
            CheckKeyReaction(reaction, ref triggeredReaction, ref isBadReaction);
            CheckMouseGestures(reaction, ref triggeredReaction, ref isBadReaction);
        }
        lastMousePos = Input.mousePosition;

        if (triggeredReaction != null)
        {
            if (isBadReaction)
                StartConversation(triggeredReaction.badConversationName);
            else
                StartConversation(triggeredReaction.nextConversationName);

            // When the new conversation has lines, StartConversation has already made its first
            // line current, so these resets apply to that line's reactions.
            foreach (var reaction in currentLine.reactions)
            {
                reaction.holdTimer = 0f;
                reaction.badHoldTimer = 0f;
                reaction.gestureCount = 0;
                reaction.lastDir = MouseDir.None;
                reaction.gestureTimer = 0f;
            }
        }
    }

    private void CheckKeyReaction(Reaction reaction, ref Reaction triggered, ref bool bad)
    {
        // The bad combination is checked first; its timer builds up only while it is held and
        // drops to zero the moment it is released.
        if (!string.IsNullOrEmpty(reaction.badKeys) && AreKeysPressed(reaction.badKeys, reaction.badRequireShift, reaction.badRequireCtrl, reaction.badRequireAlt))
        {
            reaction.badHoldTimer += Time.deltaTime;
            if (reaction.badHoldTimer >= reaction.badHoldTime)
            {
                triggered = reaction;
                bad = true;
            }
        }
        else reaction.badHoldTimer = 0f;

        if (!string.IsNullOrEmpty(reaction.expectedKeys) && AreKeysPressed(reaction.expectedKeys, reaction.requireShift, reaction.requireCtrl, reaction.requireAlt))
        {
            reaction.holdTimer += Time.deltaTime;
            // Skipped when a bad result is already set, including one set by an earlier reaction
            // in the same frame.
            if (reaction.holdTimer >= reaction.holdTime && !bad)
            {
                triggered = reaction;
                return;
            }
        }
        else reaction.holdTimer = 0f;
    }

    private Vector2 lastMousePos;
    private bool firstFrameCaptured = false;

    /// <summary>
    /// Mouse state is shared across all reactions: each one checked in a frame sees the same
    /// movement delta, and CheckReaction moves lastMousePos on once they are all checked.
    /// </summary>
    private void CheckMouseGestures(Reaction reaction, ref Reaction triggeredReaction, ref bool isBadReaction)
    {
        // Happens once for the whole manager: the first call records a starting point and checks
        // nothing for that reaction.
        if (!firstFrameCaptured)
        {
            lastMousePos = Input.mousePosition;
            firstFrameCaptured = true;
            return;
        }

        Vector2 currentMousePos = Input.mousePosition;
        Vector2 delta = currentMousePos - lastMousePos;

        // Runs every frame whether the mouse moves or not.
        reaction.gestureTimer += Time.deltaTime;
        if (reaction.gestureTimer > reaction.gestureTimeout)
        {
            reaction.gestureTimer = 0f;
            reaction.gestureCount = 0;
            reaction.lastDir = MouseDir.None;
        }

        MouseDir currentDir = GetMovementDirection(delta);
        // Frames under the threshold return before lastDir changes, so Up, a pause, then Down
        // still counts as a reversal.
        if (currentDir == MouseDir.None) return;

        if (reaction.allowBadNodGesture)
        {
            if ((reaction.lastDir == MouseDir.Up && currentDir == MouseDir.Down) ||
                (reaction.lastDir == MouseDir.Down && currentDir == MouseDir.Up))
            {
                // Reversals are counted, not single moves: Up, Down, Up adds two.
                reaction.gestureCount++;
                reaction.gestureTimer = 0f;
            }
        }

        if (reaction.allowBadShakeGesture)
        {
            if ((reaction.lastDir == MouseDir.Left && currentDir == MouseDir.Right) ||
                (reaction.lastDir == MouseDir.Right && currentDir == MouseDir.Left))
            {
                reaction.gestureCount++;
                reaction.gestureTimer = 0f;
            }
        }

        // The bad result needs a bad conversation name; without one the count keeps growing and
        // can still satisfy the good check below.
        if (reaction.gestureCount >= reaction.gestureRepeatNeeded * 2 && !string.IsNullOrEmpty(reaction.badConversationName))
        {
            triggeredReaction = reaction;
            isBadReaction = true;
            reaction.gestureCount = 0;
            return;
        }

        if (reaction.allowGoodNodGesture)
        {
            if ((reaction.lastDir == MouseDir.Up && currentDir == MouseDir.Down) ||
                (reaction.lastDir == MouseDir.Down && currentDir == MouseDir.Up))
            {
                reaction.gestureCount++;
                reaction.gestureTimer = 0f;
            }
        }

        if (reaction.allowGoodShakeGesture)
        {
            if ((reaction.lastDir == MouseDir.Left && currentDir == MouseDir.Right) ||
                (reaction.lastDir == MouseDir.Right && currentDir == MouseDir.Left))
            {
                reaction.gestureCount++;
                reaction.gestureTimer = 0f;
            }
        }

        if (reaction.gestureCount >= reaction.gestureRepeatNeeded * 2 && !string.IsNullOrEmpty(reaction.nextConversationName))
        {
            // An earlier reaction's bad flag does not carry over to this one's good gesture.
            if (triggeredReaction != reaction) isBadReaction = false;
            triggeredReaction = reaction;
            reaction.gestureCount = 0;
        }

        // Only frames with a clear direction update lastDir.
        reaction.lastDir = currentDir;
    }

    private MouseDir GetMovementDirection(Vector2 delta)
    {
        // Pixels per frame along the dominant axis: a delta of (4, 12) gives Up, while (12, 12) is
        // a tie, goes to the horizontal branch and gives Right.
        float threshold = 10f;

        if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
        {
            if (delta.y > threshold) return MouseDir.Up;
            if (delta.y < -threshold) return MouseDir.Down;
        }
        else
        {
            if (delta.x > threshold) return MouseDir.Right;
            if (delta.x < -threshold) return MouseDir.Left;
        }

        return MouseDir.None;
    }

    private bool AreKeysPressed(string keys, bool shift, bool ctrl, bool alt)
    {
        // Commas separate alternatives, and each alternative is a run of single-character key
        // names that must all be held. For example "ab, c" accepts A and B together, or C alone,
        // with case ignored.
        foreach (var seq in keys.Split(','))
        {
            var clean = seq.Trim().ToUpper();
            if (string.IsNullOrEmpty(clean)) continue;
            HashSet<KeyCode> keyCodes = new HashSet<KeyCode>();

            foreach (var k in clean)
            {
                if (!char.IsWhiteSpace(k))
                    keyCodes.Add((KeyCode)System.Enum.Parse(typeof(KeyCode), k.ToString()));
            }

            if (keyCodes.All(k => Input.GetKey(k)))
            {
                // Modifiers are checked only once the keys match, and a missing one moves on to
                // the next alternative; a held modifier that is not asked for does not block a
                // match.
                if (shift && !Input.GetKey(KeyCode.LeftShift) && !Input.GetKey(KeyCode.RightShift)) continue;
                if (ctrl && !Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.RightControl)) continue;
                if (alt && !Input.GetKey(KeyCode.LeftAlt) && !Input.GetKey(KeyCode.RightAlt)) continue;
                return true;
            }
        }

        return false;
    }

    public void StartConversation(string convoName)
    {
        // Takes the first conversation whose name matches exactly, case included.
        Conversation convo = conversations.Find(c => c.conversationName == convoName);
        if (convo == null)
        {
            Debug.LogWarning("No conversation found: " + convoName);
            return;
        }

        // Replaces the queue, so any lines left from a previous conversation are dropped.
        currentLines = new Queue<DialogueLine>(convo.lines);
        dialogueUI.SetActive(true);

        if (speakerUI != null)
        {
            speakerUI.SetActive(true);
            speakerNameText.text = convo.speakerName;
        }

        // The cursor is freed for the conversation and locked and hidden again in EndConversation.
        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        onConversationStarted?.Invoke(convoName);

        // A line still being typed is dropped, so the new conversation's first line is shown.
        StopAllCoroutines();
        isTyping = false;
        DisplayNextLine();
    }

    void DisplayNextLine()
    {
        // A second call while typing shows the whole line at once instead of moving on.
        if (isTyping)
        {
            StopAllCoroutines();
            dialogueText.text = currentLine.text;
            isTyping = false;
            return;
        }

        // Advancing past the last line ends the conversation; currentLine still holds that line,
        // but Update ignores it once the UI is hidden.
        if (currentLines.Count == 0)
        {
            EndConversation();
            return;
        }

        currentLine = currentLines.Dequeue();
        currentLine.onLineStarted?.Invoke();
        StartCoroutine(TypeSentence(currentLine.text));
    }

    IEnumerator TypeSentence(string sentence)
    {
        isTyping = true;
        dialogueText.text = "";

        int i = 0;
        while (i < sentence.Length)
        {
            // Rich-text tags are copied in one step with no delay, so a tag never shows as partial
            // text; a '<' with no later '>' is typed as a normal character.
            if (sentence[i] == '<')
            {
                int closingBracket = sentence.IndexOf('>', i);

                if (closingBracket != -1)
                {
                    string tag = sentence.Substring(i, closingBracket - i + 1);
                    dialogueText.text += tag;
                    i = closingBracket + 1;
                    continue;
                }
            }

            dialogueText.text += sentence[i];
            i++;

            // Only visible characters wait, so "<b>Hi</b>" takes two waits of typeSpeed.
            yield return new WaitForSeconds(typeSpeed);
        }

        isTyping = false;
    }
    void EndConversation()
    {
        dialogueUI.SetActive(false);
        if (speakerUI != null)
            speakerUI.SetActive(false);

        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        onConversationEnded?.Invoke();
    }
}
