/*
 * Holds a mission task's progress toward amount and reports it through two events. Activate resets
 * progress and ties the task to its mission. UpdateProgress sets an absolute value, raises
 * onTaskProgress, and on reaching amount clamps progress, marks the task complete and raises
 * onTaskComplete once per activation.
 */
using UnityEngine;

public class Task : MonoBehaviour {

    
    public TaskType taskType;
    public int amount;
    public int progress { get; private set; }
    public bool complete { get; private set; }
    public Mission mission { get; private set; }

    public event Task.ProgressEventDelegate onTaskProgress;
    public event Task.ProgressEventDelegate onTaskComplete;

   

    public virtual void Activate(Mission parentMission)
    {
        complete = false;
        progress = 0;
        this.mission = parentMission;
    }

    public virtual void Deactivate()
    {

    }

    public void UpdateProgress(int newProgress)
    {
        // A completed task ignores further updates until Activate resets it.
        if (complete)
            return;

        // newProgress replaces the old value rather than adding to it; e.g. amount 5 with
        // newProgress 7 reports 7 to progress listeners, then clamps to 5 and completes.
        progress = newProgress;

        if (onTaskProgress != null) onTaskProgress(this, progress, amount);
        if (progress >= amount)
        {
            progress = amount;
            complete = true;

            if (onTaskComplete != null) onTaskComplete(this, progress, amount);
        }
    }

    public virtual string GetStringData()
    {
        return "Generic task";
    }

    public virtual string GetIconName()
    {
        return string.Empty;
    }

   

    public delegate void ProgressEventDelegate(Task task, int progress, int total);

    public enum TaskType
    {
        Kill,
        Activate
    }
}
