/*
 * Checks the debug logger's three outputs: the console text, registered listeners and the KGFDebug
 * entry list. Each test gets a fresh instance. Its constructor runs pending finalizers, redirects
 * Console.Out into a StringWriter, clears the KGF entries and registers Listener. Dispose removes
 * the listener and restores the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace DralaviaTests
{
	public class DebugLogTests : IDisposable
	{
		readonly TextWriter m_OldOut = Console.Out;
		readonly StringWriter m_Out = new StringWriter();
		readonly List<string> m_Heard = new List<string>();

		public DebugLogTests()
		{
			// Managers log from their finalizers; let those run before listening.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Console.SetOut(m_Out);
			KGFDebug.itsEntries.Clear();
			CDralaviaDebug.AddLogEvent(Listener);
		}

		public void Dispose()
		{
			CDralaviaDebug.RemoveLogEvent(Listener);
			Console.SetOut(m_OldOut);
		}

		void Listener(object obj, CDralaviaLogType type, CDralaviaLogLevel level)
		{
			// Memory messages are ignored so that they cannot change the expected lists.
			if (type != CDralaviaLogType.Memory)
				m_Heard.Add(level + " " + type + " " + obj);
		}

		[Fact]
		public void EachLevelPrintsTheTypeLabelWithItsPrefix()
		{
			CDralaviaDebug.Log("hello", CDralaviaLogType.GUI);
			CDralaviaDebug.LogWarning("careful");
			CDralaviaDebug.LogError("broken", CDralaviaLogType.IO);

			// The type name sits in a bracketed field padded to 15 characters. Warnings and errors
			// get a prefix and debug messages none. Windows line ends are normalized before
			// comparing.
			Assert.Equal("[GUI            ] hello\nWARNING: [Default        ] careful\nERROR: [IO             ] broken\n",
				m_Out.ToString().Replace("\r\n", "\n"));
		}

		[Fact]
		public void ListenersHearMessagesThatTheTypeFilterKeepsFromTheConsole()
		{
			// INPUT is in no level's filter.
			CDralaviaDebug.Log("key", CDralaviaLogType.INPUT);

			Assert.Equal(new[] { "Debug INPUT key" }, m_Heard);
			Assert.Equal("", m_Out.ToString());
			Assert.Empty(KGFDebug.itsEntries);
		}

		[Fact]
		public void ListenerAddedTwiceHearsOnceAndNothingAfterRemoval()
		{
			CDralaviaDebug.AddLogEvent(Listener);
			CDralaviaDebug.Log("one");
			CDralaviaDebug.RemoveLogEvent(Listener);
			CDralaviaDebug.Log("two");

			// Adding the same listener twice still records "one" only once, and a single
			// RemoveLogEvent is enough to silence it.
			Assert.Equal(new[] { "Debug Default one" }, m_Heard);
		}

		[Fact]
		public void MessagesAreHandedToTheKgfConsoleWithLevelAndCategory()
		{
			CDralaviaDebug.LogWarning("w", CDralaviaLogType.Sound);
			CDralaviaDebug.LogInfo("i", CDralaviaLogType.AI);
			CDralaviaDebug.LogFatal("f");

			// Every level, Info and Fatal included, reaches the KGF list, and its level names
			// carry an "e" prefix.
			Assert.Equal(new[] { "eWarning w Sound", "eInfo i AI", "eFatal f Default" },
				KGFDebug.itsEntries.ConvertAll(e => e.Level + " " + e.Message + " " + e.Category));
			// Info and Fatal reach neither the listeners nor the console.
			Assert.Equal(new[] { "Warning Sound w" }, m_Heard);
			Assert.Equal("WARNING: [Sound          ] w\n", m_Out.ToString().Replace("\r\n", "\n"));
		}

		[Fact]
		public void FailedAssertLogsAnErrorAndThrows()
		{
			CDralaviaDebug.Assert(true, "fine");
			Exception e = Assert.Throws<Exception>(() => CDralaviaDebug.Assert(false, "no data"));
			Exception bare = Assert.Throws<Exception>(() => CDralaviaDebug.Assert(false));

			// The exception message equals the logged error text; without a message only the
			// prefix remains.
			Assert.Equal("ASSERTION ERROR: no data", e.Message);
			Assert.Equal("ASSERTION ERROR", bare.Message);
			Assert.Equal(new[] { "Error Default ASSERTION ERROR: no data", "Error Default ASSERTION ERROR" }, m_Heard);
		}
	}
}
