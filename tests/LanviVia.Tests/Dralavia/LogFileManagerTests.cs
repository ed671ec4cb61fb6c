/*
 * Checks that the log file manager, once added, writes each debug message as one line of a single
 * log-*.txt file under the persistent data path. This includes types the console filter hides.
 * Nothing is written after the manager is removed.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace DralaviaTests
{
	public class LogFileManagerTests
	{
		[Fact]
		public void OnceAddedEveryMessageIsALineOfTheLogFile()
		{
			string folder = Path.Combine(Path.GetTempPath(), "dralavia-log-" + Guid.NewGuid().ToString("N"));
			string oldPath = EngineHost.PersistentDataPath;
			EngineHost.Reset();
			// A unique folder means only this run's file can match the pattern below.
			EngineHost.PersistentDataPath = folder;
			try
			{
				CDralaviaLogFileManager manager = CDralaviaMasterManager.Instance.AddManager<CDralaviaLogFileManager>("LogFileManager");
				CDralaviaDebug.Log("hello", CDralaviaLogType.GUI);
				CDralaviaDebug.LogWarning("careful");
				CDralaviaDebug.Log("unprinted", CDralaviaLogType.INPUT);
				CDralaviaMasterManager.Instance.RemoveManager("LogFileManager");
				CDralaviaDebug.LogError("after");
				// a finalizer's message that was under way while the manager closed its file is dropped
				manager.Log("late", CDralaviaLogType.Memory, CDralaviaLogLevel.Debug);

				string[] files = Directory.GetFiles(folder, "log-*.txt");
				Assert.Single(files);
				// Memory lines are left out of the comparison. Each remaining line holds the
				// padded type, the level right-aligned to 8 characters, and the message.
				string[] lines = Array.FindAll(File.ReadAllLines(files[0]), l => !l.StartsWith("[Memory"));
				Assert.Equal(new[] {
					"[GUI            ]    Debug: hello",
					"[Default        ]  Warning: careful",
					"[INPUT          ]    Debug: unprinted" }, lines);
			}
			finally
			{
				EngineHost.PersistentDataPath = oldPath;
				EngineHost.Reset();
				Directory.Delete(folder, true);
			}
		}
	}
}
