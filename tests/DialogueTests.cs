/*
 * Checks line typing with events and the conversation manager. It covers reveal over time,
 * skipping and advancing keys, whole rich-text tags, cursor state, and reactions by held keys or
 * mouse nods. The Dialogue helper builds a manager whose conversations are all spoken by "Ann",
 * and it records each started conversation's name in the started list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Line = DialogueManager.DialogueLine;
using Reaction = DialogueManager.Reaction;

public class DialogueTests : Scene
{
    [Fact]
    public void TypingTextTypesSkipsAdvancesAndEndsWithEachLineFinishedOnce()
    {
        var text = Add<TextMeshProUGUI>("Text");
        var typing = text.gameObject.AddComponent<TypingText>();
        typing.textMeshPro = text;
        var finished = new List<string>();
        foreach (string line in new[] { "Hello", "Bye" })
        {
            var lineEvent = new LineEvent { lineText = line, onLineFinished = new UnityEvent() };
            lineEvent.onLineFinished.AddListener(() => finished.Add(line));
            typing.linesWithEvents.Add(lineEvent);
        }
        Engine.Step();

        typing.StartConversation();
        Engine.Run(0.1f);
        // After 0.1 s three letters are expected to show.
        Assert.Equal("Hel", text.text);
        Press(KeyCode.Space);
        // Space finishes the line at once instead of advancing.
        Assert.Equal("Hello", text.text);
        Press(KeyCode.Return);
        Engine.Run(1f);
        Assert.Equal("Bye", text.text);
        // Each line's finished event is expected once, in line order, whether the line was skipped
        // or typed out.
        Assert.Equal(new[] { "Hello", "Bye" }, finished);
        Press(KeyCode.KeypadEnter);
        Assert.Equal(1, Logged("Conversation ended."));
        Press(KeyCode.Space);
        // Keys after the end fire no more line events.
        Assert.Equal(2, finished.Count);
    }

    DialogueManager Dialogue(params (string name, Line[] lines)[] conversations)
    {
        var manager = Add<DialogueManager>("Dialogue");
        manager.dialogueUI = new GameObject("Dialogue UI");
        manager.dialogueText = manager.dialogueUI.AddComponent<TextMeshProUGUI>();
        manager.speakerUI = new GameObject("Speaker UI");
        manager.speakerNameText = manager.speakerUI.AddComponent<TextMeshProUGUI>();
        foreach (var (name, lines) in conversations)
            manager.conversations.Add(new DialogueManager.Conversation { conversationName = name, speakerName = "Ann", lines = new List<Line>(lines) });
        // Records names in order, so a test can assert the whole chain of conversations that ran.
        manager.onConversationStarted.AddListener(name => started.Add(name));
        Engine.Step();
        return manager;
    }

    /// <summary>
    /// xUnit builds a new test-class instance for each test, so this list starts empty every time.
    /// </summary>
    readonly List<string> started = new List<string>();

    [Fact]
    public void DialogueShowsTypesTagsWholeAdvancesAndEnds()
    {
        var manager = Dialogue(("intro", new[] { new Line { text = "<b>Hi</b>" }, new Line { text = "Bye" } }));
        int ended = 0;
        manager.onConversationEnded.AddListener(() => ended++);
        Cursor.lockState = CursorLockMode.Locked;
        Assert.False(manager.dialogueUI.activeSelf);

        manager.StartConversation("intro");
        Assert.True(manager.dialogueUI.activeSelf && manager.speakerUI.activeSelf && Cursor.visible);
        // "<b>H" shows the whole opening tag arriving with the first visible letter, not one
        // character at a time; the cursor is expected to be unlocked for the dialogue.
        Assert.Equal((CursorLockMode.None, "Ann", "<b>H"), (Cursor.lockState, manager.speakerNameText.text, manager.dialogueText.text));
        Assert.Equal(new[] { "intro" }, started);
        Engine.Run(0.5f);
        Assert.Equal("<b>Hi</b>", manager.dialogueText.text);
        Press(KeyCode.Space);
        Engine.Run(0.5f);
        Assert.Equal("Bye", manager.dialogueText.text);
        Press(KeyCode.Return);
        Assert.False(manager.dialogueUI.activeSelf || manager.speakerUI.activeSelf || Cursor.visible);
        // Ending restores the Locked state set before the conversation, and the ended event fires
        // once.
        Assert.Equal((CursorLockMode.Locked, 1), (Cursor.lockState, ended));

        manager.StartConversation("nobody");
        Assert.Equal(1, Logged("No conversation found: nobody"));
        // An unknown name logs once and leaves the dialogue hidden.
        Assert.False(manager.dialogueUI.activeSelf);
    }

    [Fact]
    public void AReactionLineWaitsForItsKeysWithShiftAndBadKeysBeatGoodOnes()
    {
        var reaction = new Reaction { expectedKeys = "Y", requireShift = true, holdTime = 0.2f, nextConversationName = "good", badKeys = "N", badHoldTime = 0.2f, badConversationName = "bad" };
        var manager = Dialogue(("ask", new[] { new Line { text = "Yes?", requireReaction = true, reactions = new List<Reaction> { reaction } } }),
            ("good", new[] { new Line { text = "Good" } }), ("bad", new[] { new Line { text = "Bad" } }));
        manager.StartConversation("ask");
        Engine.Run(0.5f);

        Press(KeyCode.Space);
        Hold(KeyCode.Y, 0.5f);
        // Holding Y without Shift for longer than holdTime is not accepted, so no new conversation
        // starts.
        Assert.True(manager.dialogueUI.activeSelf);
        Assert.Equal(new[] { "ask" }, started);
        Input.SetKey(KeyCode.LeftShift, true);
        Input.SetKey(KeyCode.N, true);
        Hold(KeyCode.Y, 0.5f);
        // With Shift, N and Y all held, the bad reaction wins and "bad" starts.
        Assert.Equal(new[] { "ask", "bad" }, started);

        Input.SetKey(KeyCode.N, false);
        manager.StartConversation("ask");
        Engine.Run(0.5f);
        // Shift is still held from before and N is now up, so holding Y past 0.2 s starts "good".
        Hold(KeyCode.Y, 0.5f);
        Assert.Equal(new[] { "ask", "bad", "ask", "good" }, started);
    }

    [Fact]
    public void ThreeNodsOfTheMouseStartTheGoodConversationOfTheSecondGestureReaction()
    {
        var (shake, reaction) = (new Reaction { allowBadShakeGesture = true, badConversationName = "bad" }, new Reaction { allowGoodNodGesture = true, nextConversationName = "good" });
        var manager = Dialogue(("ask", new[] { new Line { text = "Ok?", requireReaction = true, reactions = new List<Reaction> { shake, reaction } } }),
            ("good", new[] { new Line { text = "Good" } }));
        Input.SetMousePosition(new Vector2(500f, 500f));
        manager.StartConversation("ask");
        // x stays at 500 throughout, so the mouse only moves up and down by 30 pixels.
        Engine.Run(0.5f);

        for (int frame = 0; frame < 6; frame++)
        {
            Input.SetMousePosition(new Vector2(500f, frame % 2 == 0 ? 530f : 500f));
            Engine.Step();
        }
        // Six alternating frames are not yet enough.
        Assert.Equal(new[] { "ask" }, started);
        Input.SetMousePosition(new Vector2(500f, 530f));
        Engine.Step();
        // The seventh movement triggers the nod and starts "good", even though the matching
        // reaction is second after the shake reaction.
        Assert.Equal(new[] { "ask", "good" }, started);
    }
}
