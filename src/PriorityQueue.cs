/*
 * Priority queue over a SortedList of FIFO buckets: the lowest key dequeues first, equal
 * priorities in insertion order.
 */
#region

    using System.Collections.Generic;
    using System.Linq;

#endregion

    public class PriorityQueue<TItem, TPriority> where TPriority : System.IComparable
	{
		public int Count
		{
			get; private set;
		}

		private SortedList<TPriority, Queue<TItem>> innerQueue = new SortedList<TPriority, Queue<TItem>>();

		public void Enqueue(TItem item, TPriority priority)
		{
			Count++;
			if (!innerQueue.ContainsKey(priority))
			{
				innerQueue[priority] = new Queue<TItem>();
			}
			innerQueue[priority].Enqueue(item);
		}

		/// <summary>
		/// Requires Count &gt; 0; emptied buckets are removed, so ElementAt(0) finds a non-empty
		/// one.
		/// </summary>
		public TItem Dequeue()
		{
			Count--;
			var firstPair = innerQueue.ElementAt(0).Value;
			if (firstPair.Count == 1)
				innerQueue.RemoveAt(0);
			return firstPair.Dequeue();
		}

        public void Clear()
        {
            while (Count > 0)
            {
                Dequeue();
            }
        }
	}
