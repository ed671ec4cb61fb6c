/*
 * Drives CDralaviaMasterManager through the engine host, using managers that record each callback
 * into a shared static list. The constructor resets the engine and clears the list, so each test
 * starts with no managers. Add hooks run on creation. Each frame then runs update, late update and
 * load-level notification in the order the managers were added. DestroyAllManagers removes them in
 * reverse, and pause, resume and quit are passed through.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace DralaviaTests
{
	public class MasterManagerTests
	{
		/// <summary>
		/// Static, because the master manager creates the managers itself and they need a place to
		/// report to.
		/// </summary>
		static readonly List<string> s_Calls = new List<string>();

		class CRecordingManager : CDralaviaManagerBase
		{
			protected override void OnAddManager() { s_Calls.Add(Name + " add"); }
			protected override void OnRemoveManager() { s_Calls.Add(Name + " remove"); }
			protected override void OnUpdateManager(float aTimeElapsed) { s_Calls.Add(Name + " update " + aTimeElapsed); }
			protected override void OnLateUpdateManager() { s_Calls.Add(Name + " late"); }
			protected override void OnNotifyLoadLevelAllowed() { s_Calls.Add(Name + " load"); }
			public override void OnResignActive() { s_Calls.Add(Name + " resign"); }
			public override void OnBecomeActive() { s_Calls.Add(Name + " active"); }
			public override void OnApplicationQuit() { s_Calls.Add(Name + " quit"); }
		}

		/// <summary>
		/// A derived type lets Get tell the two managers apart by type.
		/// </summary>
		class COtherManager : CRecordingManager { }

		public MasterManagerTests()
		{
			EngineHost.Reset();
			s_Calls.Clear();
		}

		[Fact]
		public void TheFrameLoopDrivesManagersInTheOrderAdded()
		{
			CDralaviaMasterManager.Instance.AddManager<CRecordingManager>("A");
			CDralaviaMasterManager.Instance.AddManager<COtherManager>("B");
			EngineHost.Frame(0.5f);

			Assert.Equal(new[] { "A add", "B add", "A update 0.5", "B update 0.5", "A late", "B late", "A load", "B load" }, s_Calls);
		}

		[Fact]
		public void GetFindsByTypeAndRemovedManagersAreNoLongerDriven()
		{
			CRecordingManager a = CDralaviaMasterManager.Instance.AddManager<CRecordingManager>("A");
			COtherManager b = CDralaviaMasterManager.Instance.AddManager<COtherManager>("B");
			Assert.Same(a, CDralaviaMasterManager.Instance.Get<CRecordingManager>());
			Assert.Same(b, CDralaviaMasterManager.Instance.Get<COtherManager>());
			// Get returns null when no manager of that type exists.
			Assert.Null(CDralaviaMasterManager.Instance.Get<CDralaviaLogFileManager>());

			s_Calls.Clear();
			CDralaviaMasterManager.Instance.RemoveManager("A");
			// Removing an unknown name is expected to do nothing.
			CDralaviaMasterManager.Instance.RemoveManager("unknown");
			EngineHost.Frame(0.25f);

			Assert.Equal(new[] { "A remove", "B update 0.25", "B late", "B load" }, s_Calls);
			// Once A is gone, Get<CRecordingManager> finds B, since COtherManager derives from it.
			Assert.Same(b, CDralaviaMasterManager.Instance.Get<CRecordingManager>());
		}

		[Fact]
		public void DestroyAllRemovesTheLastAddedFirst()
		{
			CDralaviaMasterManager.Instance.AddManager<CRecordingManager>("A");
			CDralaviaMasterManager.Instance.AddManager<CRecordingManager>("B");
			s_Calls.Clear();
			CDralaviaMasterManager.Instance.DestroyAllManagers();
			EngineHost.Frame(0.1f);

			// Removal runs in reverse order of addition, and the frame afterwards drives neither
			// manager.
			Assert.Equal(new[] { "B remove", "A remove" }, s_Calls);
		}

		[Fact]
		public void PauseResumeAndQuitReachTheManagers()
		{
			CDralaviaMasterManager.Instance.AddManager<CRecordingManager>("A");
			s_Calls.Clear();
			EngineHost.Pause(true);
			EngineHost.Pause(false);
			EngineHost.Quit();

			Assert.Equal(new[] { "A resign", "A active", "A quit" }, s_Calls);
		}

		[Fact]
		public void ManagersSurviveASceneLoad()
		{
			CDralaviaMasterManager master = CDralaviaMasterManager.Instance;
			master.AddManager<CRecordingManager>("A");
			EngineHost.LoadScene("NoSuchScene");
			s_Calls.Clear();
			EngineHost.Frame(0.5f);

			// The same master manager instance and its managers persist through the scene load.
			Assert.Same(master, CDralaviaMasterManager.Instance);
			Assert.Equal(new[] { "A update 0.5", "A late", "A load" }, s_Calls);
		}
	}
}
