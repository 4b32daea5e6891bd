using System.Collections;

/// <summary>
/// A job whose ThreadFunction runs on a worker thread, on top of ThreadObject's thread and done
/// flag. Poll JobDone from the main thread, or run WaitFor as a coroutine, which calls OnFinished
/// on the main thread once the work is done.
/// </summary>
public class ThreadedJob : ThreadObject
{
	public ThreadedJob()
	{
		AsyncCall += ThreadFunction;
	}

	/// <summary>
	/// True once ThreadFunction has returned.
	/// </summary>
	public bool JobDone
	{
		get { return IsDone; }
	}

	/// <summary>
	/// The work; runs on the worker thread, so it must not touch Unity APIs.
	/// </summary>
	protected virtual void ThreadFunction()
	{
	}

	public IEnumerator WaitFor()
	{
		while (!Update())
		{
			yield return null;
		}
	}
}
