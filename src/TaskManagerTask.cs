/*
 * Wraps a TaskManager.TaskState built from a coroutine, forwarding start, stop, pause and the
 * running and paused flags, and re-raising its Finished event with the same manual flag.
 */
using System.Collections;
using System.Collections.Generic;

public class TaskManagerTask
{
    public TaskManagerTask(IEnumerator c, bool autoStart = true)
    {
        task = TaskManager.CreateTask(c);
        task.Finished += new TaskManager.TaskState.FinishedHandler(TaskFinished);
        if (autoStart)
            Start();
    }

    TaskManager.TaskState task;

    public bool Running { get { return task.Running; } }
    public bool Paused { get { return task.Paused; } }

    public void Start()
    {
        task.Start();
    }

    public void Stop()
    {
        task.Stop();
    }

    public void Pause()
    {
        task.Pause();
    }

    public void Unpause()
    {
        task.Unpause();
    }

    public delegate void FinishedHandler(bool manual);
    public event FinishedHandler Finished;

    private void TaskFinished(bool manual)
    {
        // Copying the event to a local before the null check avoids calling a handler list that
        // changed in between.
        FinishedHandler handler = Finished;
        if (handler != null)
            handler(manual);
    }
}
