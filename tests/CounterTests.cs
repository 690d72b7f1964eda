using UnityEngine;
using Xunit;

public class TaskTests : Scene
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
        Assert.Equal(1, completed);

        tasks.ResetPoints();
        tasks.AddPoint();
        Assert.Equal(1, completed);
    }
}
