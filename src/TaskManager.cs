using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines that can be paused, resumed and stopped from outside and that report when they
/// end. The coroutines run on one hidden GameObject that is created on first use and kept across
/// scenes; TaskManagerTask is the wrapper the game scripts use.
/// </summary>
public class TaskManager : MonoBehaviour
{
	public class TaskState
	{
		public delegate void FinishedHandler(bool manual);
		public event FinishedHandler Finished;

		private IEnumerator coroutine;
		private bool running;
		private bool paused;
		private bool stopped;

		public TaskState(IEnumerator c)
		{
			coroutine = c;
		}

		public bool Running { get { return running; } }
		public bool Paused { get { return paused; } }

		public void Pause()
		{
			paused = true;
		}

		public void Unpause()
		{
			paused = false;
		}

		public void Start()
		{
			if (running)
			{
				return;
			}
			running = true;
			stopped = false;
			singleton.StartCoroutine(CallWrapper());
		}

		public void Stop()
		{
			stopped = true;
			running = false;
		}

		// Steps the wrapped coroutine by hand so that pausing and stopping take effect between
		// its steps; the step values (waits, nested coroutines) are passed on to the engine.
		private IEnumerator CallWrapper()
		{
			yield return null;
			IEnumerator e = coroutine;
			while (running)
			{
				if (paused)
				{
					yield return null;
				}
				else if (e != null && e.MoveNext())
				{
					yield return e.Current;
				}
				else
				{
					running = false;
				}
			}
			FinishedHandler handler = Finished;
			if (handler != null)
			{
				handler(stopped);
			}
		}
	}

	private static TaskManager singleton;

	public static TaskState CreateTask(IEnumerator coroutine)
	{
		if (singleton == null)
		{
			GameObject go = new GameObject("TaskManager");
			DontDestroyOnLoad(go);
			singleton = go.AddComponent<TaskManager>();
		}
		return new TaskState(coroutine);
	}
}
