/*
 * Min-heap kept in an array, with a dictionary from each item to its slot so Contains and
 * UpdateItem need no search. Add puts an item at the end and sifts it up. RemoveFirst moves the
 * last item to the root and sifts it down. Swap keeps the dictionary in step with the array.
 */
using System.Collections.Generic;

/// <summary>
/// Binary heap that gives back the smallest item first (by CompareTo).
/// </summary>
public class BelviriaHeap<T> where T : class, System.IComparable<T>
{
	private T[] items;
	private Dictionary<T, int> indexes;
	private int count;

	public BelviriaHeap(int maxHeapSize)
	{
		// The capacity is fixed here; the array is not resized, so at most maxHeapSize items can
		// be held at once.
		items = new T[maxHeapSize];
		indexes = new Dictionary<T, int>(maxHeapSize);
	}

	public int Count { get { return count; } }

	public void Add(T item)
	{
		items[count] = item;
		indexes[item] = count;
		count++;
		SortUp(count - 1);
	}

	public T RemoveFirst()
	{
		T first = items[0];
		indexes.Remove(first);
		count--;
		if (count > 0)
		{
			items[0] = items[count];
			indexes[items[0]] = 0;
			SortDown(0);
		}
		// Clears the freed slot so the array keeps no reference to an item that has left the heap.
		items[count] = null;
		return first;
	}

	public bool Contains(T item)
	{
		return indexes.ContainsKey(item);
	}

	/// <summary>
	/// Call after an item's cost went down.
	/// </summary>
	public void UpdateItem(T item)
	{
		SortUp(indexes[item]);
	}

	void SortUp(int index)
	{
		while (index > 0)
		{
			// Parent of slot 5 is (5-1)/2 = 2; the children of 2 are 5 and 6.
			int parent = (index - 1) / 2;
			if (items[index].CompareTo(items[parent]) >= 0)
				return;
			Swap(index, parent);
			index = parent;
		}
	}

	void SortDown(int index)
	{
		while (true)
		{
			int left = index * 2 + 1, right = left + 1, smallest = index;
			if (left < count && items[left].CompareTo(items[smallest]) < 0)
				smallest = left;
			if (right < count && items[right].CompareTo(items[smallest]) < 0)
				smallest = right;
			if (smallest == index)
				return;
			Swap(index, smallest);
			index = smallest;
		}
	}

	void Swap(int a, int b)
	{
		T temp = items[a];
		items[a] = items[b];
		items[b] = temp;
		indexes[items[a]] = a;
		indexes[items[b]] = b;
	}
}
