using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Counts points and raises onTasksCompleted once the required number is reached.
/// </summary>
public class TaskManager : MonoBehaviour
{
    public int pointsRequired = 3; // How many points are needed to complete the tasks
    private int currentPoints = 0; // Current accumulated points

    public UnityEvent onTasksCompleted; // Event triggered when all tasks are done

    public void AddPoint()
    {
        currentPoints++;
        Debug.Log($"Task completed! Current points: {currentPoints}");

        // Uses ==, so extra points after the goal do not raise the event again.
        if (currentPoints == pointsRequired)
        {
            Debug.Log("All tasks completed! Triggering event...");
            onTasksCompleted.Invoke(); // Triggers any linked script
        }
    }

    public void ResetPoints()
    {
        currentPoints = 0;
    }
}
