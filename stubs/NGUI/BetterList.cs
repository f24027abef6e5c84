// Stand-in for NGUI's BetterList<T>: a list that hands out its backing array (buffer) and its
// element count (size), grows by doubling, and sorts with a comparison delegate.
using System.Collections.Generic;

public class BetterList<T>
{
	/// <summary>
	/// The backing array; only the first size entries are in use.
	/// </summary>
	public T[] buffer;

	/// <summary>
	/// The number of elements in use.
	/// </summary>
	public int size = 0;

	public delegate int CompareFunc(T left, T right);

	public IEnumerator<T> GetEnumerator()
	{
		if (buffer != null)
		{
			for (int i = 0; i < size; ++i)
			{
				yield return buffer[i];
			}
		}
	}

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	void AllocateMore()
	{
		T[] new_list = (buffer != null) ? new T[System.Math.Max(buffer.Length << 1, 32)] : new T[32];
		if (buffer != null && size > 0)
		{
			buffer.CopyTo(new_list, 0);
		}
		buffer = new_list;
	}

	/// <summary>
	/// Forgets the elements but keeps the array.
	/// </summary>
	public void Clear()
	{
		size = 0;
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			AllocateMore();
		}
		buffer[size++] = item;
	}

	public void Insert(int index, T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			AllocateMore();
		}

		if (index > -1 && index < size)
		{
			for (int i = size; i > index; --i)
			{
				buffer[i] = buffer[i - 1];
			}
			buffer[index] = item;
			++size;
		}
		else
		{
			Add(item);
		}
	}

	public bool Contains(T item)
	{
		return IndexOf(item) != -1;
	}

	public int IndexOf(T item)
	{
		if (buffer == null)
		{
			return -1;
		}
		EqualityComparer<T> comparer = EqualityComparer<T>.Default;
		for (int i = 0; i < size; ++i)
		{
			if (comparer.Equals(buffer[i], item))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Removes the first element equal to item; false when there is none.
	/// </summary>
	public bool Remove(T item)
	{
		int index = IndexOf(item);
		if (index == -1)
		{
			return false;
		}
		RemoveAt(index);
		return true;
	}

	public void RemoveAt(int index)
	{
		if (buffer != null && index > -1 && index < size)
		{
			--size;
			buffer[index] = default(T);
			for (int i = index; i < size; ++i)
			{
				buffer[i] = buffer[i + 1];
			}
			buffer[size] = default(T);
		}
	}

	/// <summary>
	/// A copy of the elements in use, as an array of exactly size entries.
	/// </summary>
	public T[] ToArray()
	{
		T[] copy = new T[size];
		if (size > 0)
		{
			System.Array.Copy(buffer, copy, size);
		}
		return copy;
	}

	/// <summary>
	/// Sorts the elements in use with the given comparison (a stable insertion sort).
	/// </summary>
	public void Sort(CompareFunc comparer)
	{
		for (int i = 1; i < size; ++i)
		{
			T item = buffer[i];
			int j = i - 1;
			while (j >= 0 && comparer(buffer[j], item) > 0)
			{
				buffer[j + 1] = buffer[j];
				--j;
			}
			buffer[j + 1] = item;
		}
	}
}
