/*
 * Checks the point counter, which completes its tasks on the third point, and the mistake tracker,
 * which swaps object sets and raises events at set mistake counts. Listeners on their events count
 * calls, and resets must restart both counts.
 */
using UnityEngine;
using Xunit;

public class CounterTests : Scene
{
    [Fact]
    public void ThreePointsCompleteTheTasksAndResetStartsOver()
    {
        var tasks = Add<TaskManager>("Tasks");
        int completed = 0;
        tasks.onTasksCompleted.AddListener(() => completed++);
        Engine.Step();

        tasks.AddPoint();
        tasks.AddPoint();
        Assert.Equal(0, completed);
        tasks.AddPoint();
        // The completion event is expected exactly on the third point, not before.
        Assert.Equal(1, completed);

        tasks.ResetPoints();
        tasks.AddPoint();
        // After a reset, one point is not enough, so the count stays at 1.
        Assert.Equal(1, completed);
    }

    [Fact]
    public void MistakesSoundSwapTheirSetsRaiseTheirEventsAndResetStartsOver()
    {
        var tracker = Add<MistakeTracker>("Mistakes");
        tracker.audioSource = tracker.gameObject.AddComponent<AudioSource>();
        tracker.mistakeSound = Clip("sad");
        var (calm, worried, upset) = (new GameObject("Calm"), new GameObject("Worried"), new GameObject("Upset"));
        (tracker.deactivateOnFirstMistake, tracker.activateOnFirstMistake) = (new[] { calm }, new[] { worried });
        (tracker.deactivateOnSecondMistake, tracker.activateOnSecondMistake) = (new[] { worried }, new[] { upset });
        // Worried and Upset start inactive so that each mistake's swap shows in activeSelf.
        worried.SetActive(false);
        upset.SetActive(false);
        int third = 0, fourth = 0;
        tracker.onThirdMistake.AddListener(() => third++);
        tracker.onFourthMistake.AddListener(() => fourth++);
        Engine.Step();

        tracker.PlayerMadeMistake();
        Assert.True(!calm.activeSelf && worried.activeSelf);
        tracker.PlayerMadeMistake();
        Assert.True(!worried.activeSelf && upset.activeSelf);
        tracker.PlayerMadeMistake();
        Assert.Equal((1, 0), (third, fourth));
        tracker.PlayerMadeMistake();
        tracker.PlayerMadeMistake();
        // The fourth mistake raises only its own event, and the fifth raises neither.
        Assert.Equal((1, 1), (third, fourth));
        // Every one of the five mistakes plays the clip on the tracker's own object, named
        // "Mistakes".
        Assert.Equal(5, Logged("[sound] Mistakes plays sad at volume 1"));

        tracker.ResetMistakes();
        // The test turns Calm back on itself, so the first-mistake swap can be seen again after
        // the reset.
        calm.SetActive(true);
        tracker.PlayerMadeMistake();
        Assert.False(calm.activeSelf);
        // A second "#1" line shows that the count restarted from zero.
        Assert.Equal(2, Logged("Player made mistake #1"));
    }
}
