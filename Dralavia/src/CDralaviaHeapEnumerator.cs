/*
 * Steps through the first count slots of the array it was handed, in storage order, starting
 * before slot 0. The count is fixed at creation, and it holds the array it was given, so a heap
 * that grows and replaces its array afterwards is not seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CDralaviaHeapEnumerator<T> : IEnumerator<T>
{
	private T[] m_Data;
	private int m_Count;
	private int m_CurrentIndex;


	public CDralaviaHeapEnumerator(T[] data, int count)
	{
		this.m_Data = data;
		this.m_Count = count;
		this.m_CurrentIndex = -1;
	}

	public T Current
	{
		get { return m_Data[m_CurrentIndex]; }
	}

	public void Dispose()
	{
		this.m_Data = null;
		this.m_Count = 0;
		this.m_CurrentIndex = 0;
	}

	object IEnumerator.Current
	{
		get
		{
			if(m_Data != null && m_CurrentIndex >= 0 && m_CurrentIndex < m_Count)
			{
				return m_Data[m_CurrentIndex];
			}

			throw new InvalidOperationException("Enumerator is Disposed or at its end.");
		}
	}

	public bool MoveNext()
	{
		// Returns false once the index reaches the count; a count of 3 yields indices 0, 1 and 2.
		return (++m_CurrentIndex < m_Count);
	}

	public void Reset()
	{
		m_CurrentIndex = -1;
	}
}
