/*
 * Tests the project's heap, hash set and linked list. The heap is turned into a min-heap by a
 * subclass that compares two slots of the base class's storage. A drain helper pops the heap until
 * it is empty, which shows the order the items come out in.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace DralaviaTests
{
	public class ContainerTests
	{
		class CItem : IComparable<CItem>
		{
			public int Key;
			public CItem(int _Key) { Key = _Key; }
			public int CompareTo(CItem _Other) { return Key.CompareTo(_Other.Key); }
		}

		class CMinHeap<T> : CDralaviaHeap<T> where T : IComparable<T>
		{
			/// <summary>
			/// Compares by slot index into m_Data, so the base class chooses which two positions to
			/// order. The tests expect the smallest item on top, so a negative result must rank
			/// pos1 higher.
			/// </summary>
			protected override int CompareObjects(int pos1, int pos2) { return m_Data[pos1].CompareTo(m_Data[pos2]); }
		}

		/// <summary>
		/// Reads Top, then pops, until Count is zero, so the list holds the items in release order.
		/// It empties the heap it is given.
		/// </summary>
		static List<int> Drain(CMinHeap<int> _Heap)
		{
			List<int> order = new List<int>();
			while (_Heap.Count > 0)
			{
				order.Add(_Heap.Top);
				_Heap.Pop();
			}
			return order;
		}

		[Fact]
		public void TheHeapHandsOutItsSmallestItemFirst()
		{
			CMinHeap<int> heap = new CMinHeap<int>();
			foreach (int i in new[] { 5, 1, 4, 2, 3, 1 })
				heap.Add(i);

			// Six adds leave a capacity of 8; the test pins this growth result.
			Assert.Equal(8, heap.Capacity);
			Assert.Equal(new[] { 1, 1, 2, 3, 4, 5 }, Drain(heap));
			// Top throws on an empty heap, while the Pop on the next line is expected to return
			// without error.
			Assert.Throws<InvalidOperationException>(() => heap.Top);
			heap.Pop();
		}

		[Fact]
		public void HeapItemsAreRemovedAndReorderedByReference()
		{
			CMinHeap<CItem> heap = new CMinHeap<CItem>();
			CItem a = new CItem(1), b = new CItem(2), c = new CItem(3), d = new CItem(4);
			foreach (CItem item in new[] { c, a, d, b })
				heap.Add(item);

			// Remove is expected to throw for these class items, so removal by identity goes
			// through RemoveRef. RemoveRef returns false the second time because a is already
			// gone.
			Assert.Throws<InvalidOperationException>(() => heap.Remove(a));
			Assert.True(heap.RemoveRef(a));
			Assert.False(heap.RemoveRef(a));
			Assert.Same(b, heap.Top);
			// Changing a key in place does not reorder the heap. NotifyRefItemValueChanged must
			// follow before d can rise to the top.
			d.Key = 0;
			heap.NotifyRefItemValueChanged(d);
			Assert.Same(d, heap.Top);
			b.Key = 9;
			d.Key = 10;
			heap.NotifyRefItemValueChanged(d);
			heap.NotifyRefItemValueChanged(b);
			Assert.Same(c, heap.Top);
			// Removes the current top c (key 3), which leaves b (key 9) above d (key 10).
			heap.RemoveIndex(0);
			Assert.Same(b, heap.Top);
			// the item in the last slot
			Assert.True(heap.RemoveRef(d));
			heap.Add(d);
			heap.RemoveIndex(1);
			Assert.Same(b, heap.Top);
			Assert.Equal(1, heap.Count);
		}

		[Fact]
		public void TheHashSetAndLinkedListKeepTheirItems()
		{
			CDralaviaHashSet<string> set = new CDralaviaHashSet<string>();
			Assert.True(set.Add("a"));
			Assert.False(set.Add("a"));

			CDralaviaLinkedList<int> list = new CDralaviaLinkedList<int>();
			list.AddLast(2);
			list.AddFirst(1);
			Assert.Equal(new[] { 1, 2 }, list);
		}
	}
}
