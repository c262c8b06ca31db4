#if RELEASE
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// Queue shared by threads: Peek waits until an item is queued or NotifyAll wakes the waiters, in
/// which case it gives default(T).
/// </summary>
public class GSFBlockingQueue<T>
{
	private Queue<T> mQueue = new Queue<T>();

	public void Enqueue(T item)
	{
		lock (mQueue)
		{
			mQueue.Enqueue(item);
			Monitor.PulseAll(mQueue);
		}
	}

	public T Peek()
	{
		lock (mQueue)
		{
			if (mQueue.Count == 0)
			{
				Monitor.Wait(mQueue);
			}
			return mQueue.Count > 0 ? mQueue.Peek() : default(T);
		}
	}

	public T Dequeue()
	{
		lock (mQueue)
		{
			return mQueue.Count > 0 ? mQueue.Dequeue() : default(T);
		}
	}

	public void Clear()
	{
		lock (mQueue)
		{
			mQueue.Clear();
		}
	}

	public void NotifyAll()
	{
		lock (mQueue)
		{
			Monitor.PulseAll(mQueue);
		}
	}
}
#endif
