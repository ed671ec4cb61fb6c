/*
 * Keeps items in an array-backed binary heap whose order comes from the subclass's CompareObjects,
 * with the winning element at index 0 and exposed by Top. Add, Pop, RemoveRef, RemoveIndex and
 * NotifyRefItemValueChanged each change one slot and then restore heap order by moving that
 * element with BubbleUp or BubbleDown. Enumeration, Contains and CopyTo walk the array in storage
 * order, not sorted order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public abstract class CDralaviaHeap<T> : ICollection<T> where T : IComparable<T>
{
	/// <summary>
	/// Slots 0 to m_Count-1 hold live items; removals and Clear reset the freed slots to
	/// default(T).
	/// </summary>
	protected T[] m_Data;
	private int m_Count;
	/// <summary>
	/// Grow target used by Add, doubled each time the array fills: 1, 2, 4, 8 and so on.
	/// </summary>
	private int m_Capacity;
	private readonly int m_GrowMultiplicator = 2;

	/// <summary>
	/// A negative result means the item at pos1 belongs above the item at pos2; both indices passed
	/// in are always below m_Count.
	/// </summary>
	protected abstract int CompareObjects(int pos1, int pos2);



	public CDralaviaHeap(int capacity)
	{
		// Clamped to 1 so that doubling in Add never stays at zero.
		if(capacity < 1)
		{
			capacity = 1;
		}

		m_Capacity = capacity;

		GrowArray(capacity);
	}

	public CDralaviaHeap():this(1)
	{}

	
	public IEnumerator<T> GetEnumerator()
	{
		return new CDralaviaHeapEnumerator<T>(m_Data, m_Count);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return new CDralaviaHeapEnumerator<T>(m_Data, m_Count);
	}

	/// <summary>
	/// Copies only the first m_Count items and never shrinks the array.
	/// </summary>
	private void GrowArray(int capacity)
	{
		if(m_Data != null)
		{
			if(m_Data.Length < capacity)
			{
				T[] newData = new T[capacity];

				for(int i = 0; i < m_Count; ++i)
				{
					newData[i] = m_Data[i];
				}
				m_Data = newData;
			}
		}
		else
		{
			m_Data = new T[capacity];
		}
	}

	public void Add(T item)
	{
		if(m_Count == m_Capacity)
		{
			m_Capacity *= m_GrowMultiplicator;
			GrowArray(m_Capacity);
		}

		m_Data[m_Count] = item;

		// The post-increment passes the new item's index to BubbleUp and only then counts it.
		BubbleUp(m_Count++);
	}

	public void Clear()
	{
		for(int i = 0; i < m_Count; ++i)
		{
			m_Data[i] = default(T);
		}

		m_Count = 0;
	}

	/// <summary>
	/// Finds the item by reference, keeping the last match; if it did not rise it may need to sink,
	/// since a changed key can move either way.
	/// </summary>
	public void NotifyRefItemValueChanged<X>(X item) where X : class, T
	{
		int index = -1;

		for(int i = 0; i < m_Count; ++i)
		{
			if((object)m_Data[i] == (object)item)
			{
				index = i;
			}
		}

		if(index >= 0)
		{
			int newIndex = BubbleUp(index);

			if(newIndex == index)
			{
				BubbleDown(index);
			}
		}
	}

	public bool Contains(T item)
	{
		bool found = false;

		// Linear scan that matches on CompareTo equality, not on reference.
		foreach(T it in this)
		{
			if(it.CompareTo(item) == 0)
			{
				found = true;
				break;
			}
		}

		return found;
	}

	public void CopyTo(T[] array, int arrayIndex)
	{
		for(int i = 0; i < m_Count; ++i)
		{
			array[i + arrayIndex] = m_Data[i];
		}
	}

	public int Count
	{
		get{ return m_Count; }
	}

	public int Capacity
	{
		get{ return m_Data.Length; }
	}

	public bool IsReadOnly
	{
		get{ return false; }
	}

	public bool Remove(T item)
	{
		throw new InvalidOperationException("Cannot delete Generic Item from Collection, if T is classtype use RemoveRef");
	}

	public bool RemoveRef<X>(X item) where X : class, T
	{
		for(int i = 0; i < m_Count; ++i)
		{
			if((object)item == (object)m_Data[i])
			{
				// Moves the last item into the gap and clears the vacated slot.
				m_Data[i] = m_Data[--m_Count];
				m_Data[m_Count] = default(T);

				int tmp = BubbleDown(i);

				// If the moved item did not sink it may need to rise; when the removed item was
				// the last one, i equals m_Count and there is nothing left to fix.
				if(tmp == i && i < m_Count)
				{
					BubbleUp(i);
				}

				return true;
			}
		}

		return false;
	}

	public bool RemoveIndex(int index)
	{
		m_Data[index] = m_Data[--m_Count];
		m_Data[m_Count] = default(T);

		int tmp = BubbleDown(index);
		
		if(tmp == index && index < m_Count)
		{
			BubbleUp(index);
		}
		
		return true;
	}

	public T Top
	{
		get
		{
			if(m_Count > 0)
			{
				return m_Data[0];
			}

			throw new InvalidOperationException("Heap is empty!");
		}
	}

	/// <summary>
	/// Does nothing on an empty heap, whereas Top throws.
	/// </summary>
	public void Pop()
	{

		if(m_Count > 0)
		{
			SwapElements(0, --m_Count);
			m_Data[m_Count] = default(T);

			BubbleDown(0);
		}
	}

	private int BubbleUp(int pos)
	{
		bool loop = true;

		while(pos > 0 && loop != false)
		{
			
			// Parent index, for example pos 5 or 6 gives 2.
			int posParent = (pos - 1) >> 1;
			
			if(CompareObjects(pos, posParent) < 0)
			{
				
				SwapElements(pos, posParent);
				pos = posParent;
			}
			else
			{
				loop = false;
			}
		}

		if(pos < 0)
		{
			pos = 0;
		}

		return pos;
	}

	private void SwapElements(int pos1, int pos2)
	{
		T tmp = m_Data[pos1];
		m_Data[pos1] = m_Data[pos2];
		m_Data[pos2] = tmp;
	}

	/// <summary>
	/// Returns the final position, which callers compare with the start to tell whether the element
	/// moved.
	/// </summary>
	private int BubbleDown(int pos)
	{
		bool loop = true;

		while(pos < m_Count && loop != false)
		{
			
			// Children of pos 2 are 5 and 6.
			int child1 = (pos << 1) + 1;
			int child2 = child1 + 1;
		
			int posSwap = pos;
		
			if(child1 < m_Count && CompareObjects(posSwap, child1) > 0)
			{
				posSwap = child1;
			}
		
			// Compares against posSwap, so child2 is tested against the better of pos and child1.
			if(child2 < m_Count && CompareObjects(posSwap, child2) > 0)
			{
				posSwap = child2;
			}
		
			if(posSwap != pos)
			{
				//SWAP
				SwapElements(pos, posSwap);
				pos = posSwap;

			}
			else
			{
				loop = false;
			}
		}

		return pos;
	}
}
