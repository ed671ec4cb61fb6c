/*
 * Tests how CGlobalsBase lends and frees layout layers. The pool is a private static bool array,
 * so the constructor fetches it by reflection, saves a copy and clears it. Every test therefore
 * starts with all layers free, and Dispose copies the saved flags back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xunit;

namespace DralaviaTests
{
	public class GlobalsTests : IDisposable
	{
		// Layers that other code left locked are put aside while these tests run.
		readonly bool[] m_UsedLayers = (bool[])typeof(CGlobalsBase).GetField("s_UsedLayers", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		readonly bool[] m_Saved;

		public GlobalsTests()
		{
			m_Saved = (bool[])m_UsedLayers.Clone();
			Array.Clear(m_UsedLayers);
		}

		public void Dispose()
		{
			Array.Copy(m_Saved, m_UsedLayers, m_Saved.Length);
		}

		[Fact]
		public void LayoutLayersAreLentFrom16To30AndGivenBack()
		{
			List<int> locked = new List<int>();
			for (int i = 0; i < 15; i++)
				locked.Add(CGlobalsBase.GetAndLockLayoutLayer());
			// With all 15 layers from 16 to 30 locked, the next request returns 31, a value
			// outside the lent range, instead of failing.
			int overflow = CGlobalsBase.GetAndLockLayoutLayer();
			CGlobalsBase.FreeLockedLayoutLayer(20);
			// Freeing 20 makes it the only free layer in the range, so the next request returns
			// it.
			int again = CGlobalsBase.GetAndLockLayoutLayer();
			foreach (int layer in locked)
				CGlobalsBase.FreeLockedLayoutLayer(layer);

			Assert.Equal(16, locked[0]);
			Assert.Equal(30, locked[14]);
			Assert.Equal(31, overflow);
			Assert.Equal(20, again);
			// Once every lock is released, the search starts at 16 again.
			Assert.Equal(16, CGlobalsBase.GetAndLockLayoutLayer());
			CGlobalsBase.FreeLockedLayoutLayer(16);
		}

		[Fact]
		public void FreeingALayerThatIsNotLockedOnlyLogsAnError()
		{
			List<string> errors = new List<string>();
			CDralaviaDebug.OnLogDelegate listener = (obj, type, level) => { if (level == CDralaviaLogLevel.Error) errors.Add(obj.ToString()); };
			CDralaviaDebug.AddLogEvent(listener);
			try
			{
				CGlobalsBase.FreeLockedLayoutLayer(17);
				// 17 is free and 31 was never lent, so each call logs one error. That gives the
				// count of 2.
				CGlobalsBase.FreeLockedLayoutLayer(31);
			}
			finally
			{
				CDralaviaDebug.RemoveLogEvent(listener);
			}

			Assert.Equal(2, errors.Count);
			// The mask is 1 shifted left by the layer number: 1 << 16 = 65536.
			Assert.Equal(65536, CGlobalsBase.ConvertLayerToMask(16));
		}
	}
}
