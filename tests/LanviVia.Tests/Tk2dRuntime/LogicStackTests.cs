/*
 * Tests CLogicManager's logic stack. It covers deferred adding, lifecycle order, update order,
 * exclusive and persistent updates, several removal variants, blocking and per-logic additive
 * scenes. CRecLogic writes each callback to the static s_Log, and the test class records manager
 * notifications in m_Actions once it is added as a listener. Expected orders are read straight
 * from these two lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class LogicStackTests : ILogicManagerListener
	{
		/// <summary>
		/// Static so the nested logic classes can write to it; the constructor clears it because
		/// xUnit creates a new test class instance for each test.
		/// </summary>
		static readonly List<string> s_Log = new List<string>();

		class CResult : CLogicResult
		{
			public string m_From;
		}

		class CRecLogic : CLogic
		{
			public override void OnParams(CLogicParams _Params) { base.OnParams(_Params); s_Log.Add(Identifier + " params"); }
			public override void OnLoad() { base.OnLoad(); s_Log.Add(Identifier + " load"); }
			public override void OnStart() { s_Log.Add(Identifier + " start"); }
			public override void OnUpdate() { s_Log.Add(Identifier + " update"); }
			public override void PostUpdate() { s_Log.Add(Identifier + " post"); }
			public override void OnEnd() { s_Log.Add(Identifier + " end"); }
			/// <summary>
			/// Each removal returns its own identifier, which the logic below receives in
			/// OnChildLogicRemoved; the cast there expects a CResult.
			/// </summary>
			public override CLogicResult OnRemove() { s_Log.Add(Identifier + " remove"); return new CResult { m_From = Identifier }; }
			public override void OnChildLogicRemoved(CLogicResult _Result) { s_Log.Add(Identifier + " child " + ((CResult)_Result).m_From); }
		}

		class COtherLogic : CRecLogic
		{
		}

		class CGuiLogicWithoutScreen : CLogicGui
		{
			/// <summary>
			/// Scn_Empty is never written, so this GUI logic never gets a screen.
			/// </summary>
			public CGuiLogicWithoutScreen() { GuiScene = "Scn_Empty"; }
		}

		readonly List<string> m_Actions = new List<string>();

		public LogicStackTests()
		{
			s_Log.Clear();
		}

		/// <summary>
		/// A logic whose identifier is still null is logged as "new", and a null logic (sent with
		/// ENDALL) is logged as "null".
		/// </summary>
		public void OnLogicAction(CLogic _Logic, CLogicManager.EAction _Action) { m_Actions.Add((_Logic == null ? "null" : (_Logic.Identifier ?? "new")) + " " + _Action); }
		public void OnLogicUpdate(CLogic _Logic) { m_Actions.Add(_Logic.Identifier + " updated"); }
		public void OnLogicPostUpdate(CLogic _Logic) { m_Actions.Add(_Logic.Identifier + " postupdated"); }

		static CLogicParams P(string _Id)
		{
			return new CLogicParams { m_Identifier = _Id };
		}

		static CLogicManager Manager
		{
			get { return CLogicManager.Instance; }
		}

		static List<string> Stack()
		{
			List<string> ids = new List<string>();
			foreach (CLogic logic in Manager.LogicList)
			{
				ids.Add(logic.Identifier);
			}
			return ids;
		}

		[Fact]
		public void AnAddedLogicIsLoadedNextFrameAndStartedBeforeItsFirstUpdate()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				s_Log.Clear();
				world.AddManager<CLogicManager>();
				Manager.AddListener(this);

				Manager.AddLogic<CRecLogic>(P("A"));
				// AddLogic only queues: no callback runs yet, and the listener sees ADD before
				// params have set the identifier.
				Assert.Empty(s_Log);
				Assert.Equal(new[] { "new ADD" }, m_Actions);

				EngineHost.Frame(0.1f);

				// One frame runs params, load, start, the first update and the post update, in
				// that order.
				Assert.Equal(new[] { "A params", "A load", "A start", "A update", "A post" }, s_Log);
				Assert.Equal(new[] { "new ADD", "A START", "A updated", "A postupdated" }, m_Actions);
			}
		}

		[Fact]
		public void LogicsAreUpdatedBottomToTopAndPostUpdatedAfterAllUpdates()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.AddManager<CLogicManager>();
				Manager.AddLogic<CRecLogic>(P("A"));
				Manager.AddLogic<CRecLogic>(P("B"));
				EngineHost.Frame(0.1f);
				s_Log.Clear();

				EngineHost.Frame(0.1f);

				// Updates run in stack order from the bottom, and post updates run only after
				// every update.
				Assert.Equal(new[] { "A update", "B update", "A post", "B post" }, s_Log);
			}
		}

		[Fact]
		public void WhileAnExclusiveLogicExistsOnlyItAndPersistentLogicsAreUpdated()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.AddManager<CLogicManager>();
				CRecLogic a = Manager.AddLogic<CRecLogic>(P("A"));
				Manager.AddLogic<CRecLogic>(P("B"));
				Manager.AddLogicExclusive<CRecLogic>(P("X"));
				EngineHost.Frame(0.1f);
				s_Log.Clear();

				EngineHost.Frame(0.1f);
				// Only the exclusive X is updated, but every logic still gets its post update.
				Assert.Equal(new[] { "X update", "A post", "B post", "X post" }, s_Log);

				// AddPersistentUpdate lets A update after X even while the exclusive logic exists.
				Manager.AddPersistentUpdate(a);
				s_Log.Clear();
				EngineHost.Frame(0.1f);
				Assert.Equal(new[] { "X update", "A update", "A post", "B post", "X post" }, s_Log);
			}
		}

		[Fact]
		public void RemovingALogicRemovesTheLogicsAboveItTopFirst()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.AddManager<CLogicManager>();
				CRecLogic a = Manager.AddLogic<CRecLogic>(P("A"));
				CRecLogic b = Manager.AddLogic<CRecLogic>(P("B"));
				Manager.AddLogic<CRecLogic>(P("C"));
				EngineHost.Frame(0.1f);
				Manager.AddListener(this);
				s_Log.Clear();

				Manager.RemoveLogic(b);
				EngineHost.Frame(0.1f);

				// C is removed before B, each parent receives its child's result, and the end
				// calls come only after all removes. A still updates in the same frame.
				Assert.Equal(new[] { "C remove", "B child C", "B remove", "A child B", "C end", "B end", "A update", "A post" }, s_Log);
				Assert.Equal(new[] { "A" }, Stack());
				Assert.Contains("C END", m_Actions);
				Assert.Contains("B END", m_Actions);
			}
		}

		[Fact]
		public void ALogicMarkedForDirectRemovalLeavesTheLogicsAboveIt()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.AddManager<CLogicManager>();
				Manager.AddLogic<CRecLogic>(P("A"));
				CRecLogic b = Manager.AddLogic<CRecLogic>(P("B"));
				Manager.AddLogic<CRecLogic>(P("C"));
				EngineHost.Frame(0.1f);
				// m_bOnlyDirectRemove makes removing B leave C in place.
				b.m_bOnlyDirectRemove = true;

				Manager.RemoveLogic(b);
				EngineHost.Frame(0.1f);

				Assert.Equal(new[] { "A", "C" }, Stack());
			}
		}

		[Fact]
		public void RemoveSingleLogicTakesOutOnlyThatLogic()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.AddManager<CLogicManager>();
				Manager.AddLogic<CRecLogic>(P("A"));
				CRecLogic b = Manager.AddLogic<CRecLogic>(P("B"));
				Manager.AddLogic<CRecLogic>(P("C"));
				EngineHost.Frame(0.1f);
				s_Log.Clear();

				Manager.RemoveSingleLogic(b);
				EngineHost.Frame(0.1f);

				Assert.Equal(new[] { "A", "C" }, Stack());
				// Only the first three entries are checked because the remaining ones are A's and
				// C's updates for the frame.
				Assert.Equal(new[] { "B remove", "A child B", "B end" }, s_Log.GetRange(0, 3));
			}
		}

		[Fact]
		public void RemoveLogicAfterRemovesTheLogicAboveTheGivenOne()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.AddManager<CLogicManager>();
				CRecLogic a = Manager.AddLogic<CRecLogic>(P("A"));
				Manager.AddLogic<COtherLogic>(P("B"));
				EngineHost.Frame(0.1f);

				// Removes the logic stacked above A, which is B, and keeps A.
				Manager.RemoveLogicAfter(a);
				EngineHost.Frame(0.1f);

				Assert.Equal(new[] { "A" }, Stack());
			}
		}

		[Fact]
		public void ChangeLogicRemovesTheLogicsOfTheOldTypeAndAddsTheNewOne()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.AddManager<CLogicManager>();
				Manager.AddLogic<CRecLogic>(P("A"));
				EngineHost.Frame(0.1f);
				s_Log.Clear();

				// CRecLogic A is removed and ended before B runs params, so the old type is gone
				// before the new logic loads.
				COtherLogic other = Manager.ChangeLogic<COtherLogic>(typeof(CRecLogic), P("B"));
				EngineHost.Frame(0.1f);

				Assert.Equal(new[] { "B" }, Stack());
				Assert.Same(other, Manager.GetLogic<COtherLogic>());
				Assert.Equal(new[] { "A remove", "A end", "B params", "B load", "B start", "B update", "B post" }, s_Log);
			}
		}

		[Fact]
		public void WhileBlockedNoLogicIsAddedAndQueuedCommandsAreDropped()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.AddManager<CLogicManager>();
				CRecLogic a = Manager.AddLogic<CRecLogic>(P("A"));
				EngineHost.Frame(0.1f);

				// While blocked, AddLogic returns null and the removal queued during the block is
				// dropped, so A survives the unblock.
				Manager.BlockManager(true);
				Assert.Null(Manager.AddLogic<CRecLogic>(P("B")));
				Manager.RemoveLogic(a);
				EngineHost.Frame(0.1f);
				Manager.BlockManager(false);
				EngineHost.Frame(0.1f);

				Assert.Equal(new[] { "A" }, Stack());
			}
		}

		[Fact]
		public void RemovalWaitsForTheStartAndAGuiLogicWaitsForItsScreens()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.AddManager<CLogicManager>();
				CRecLogic a = Manager.AddLogic<CRecLogic>(P("A"));
				// A removal requested before the start waits: A starts in the first frame and
				// leaves in the second.
				Manager.RemoveLogic(a);

				EngineHost.Frame(0.1f);
				Assert.Equal(new[] { "A" }, Stack());
				Assert.True(a.m_bStarted);

				EngineHost.Frame(0.1f);
				Assert.Empty(Stack());

				CGuiLogicWithoutScreen gui = Manager.AddLogic<CGuiLogicWithoutScreen>();
				EngineHost.Frames(2);
				Manager.RemoveLogic(gui);
				EngineHost.Frames(3);
				// The GUI logic waits for a screen that never registers, so it is still there
				// after five frames.
				Assert.Equal(1, Manager.NumLogics);
			}
		}

		[Fact]
		public void RemoveAllLogicsEndsEveryLogicAndThenReportsEndAll()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.AddManager<CLogicManager>();
				Manager.AddLogic<CRecLogic>(P("A"));
				Manager.AddLogic<CRecLogic>(P("B"));
				EngineHost.Frame(0.1f);
				Manager.AddListener(this);
				s_Log.Clear();

				// Removes go top first, then ends run top first, and the listener finally gets
				// ENDALL with a null logic.
				Manager.RemoveAllLogics();
				EngineHost.Frame(0.1f);

				Assert.Empty(Stack());
				Assert.Equal(new[] { "B remove", "A child B", "A remove", "B end", "A end" }, s_Log);
				Assert.Equal(new[] { "B END", "A END", "null ENDALL" }, m_Actions);
			}
		}

		[Fact]
		public void ALogicLoadsItsSceneAdditivelyStartsAfterTheLoadAndUnloadsItOnRemoval()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.WriteScene("Scn_Plain", "{\"objects\":[{\"name\":\"PlainThing\"}]}");
				world.AddManager<CLogicManager>();
				CRecLogic a = Manager.AddLogic<CRecLogic>(P("A"));
				// The scene is set before the first frame, so the load step loads it additively.
				a.Scene = "Scn_Plain";

				EngineHost.Frame(0.1f);
				Assert.Equal(new[] { "A params", "A load" }, s_Log);
				Assert.True(SceneManager.GetSceneByName("Scn_Plain").isLoaded);
				Assert.NotNull(GameObject.Find("PlainThing"));

				EngineHost.Frame(0.1f);
				// Start comes one frame after the load.
				Assert.True(a.m_bStarted);

				Manager.RemoveLogic(a);
				EngineHost.Frame(0.1f);
				EngineHost.Frame(0.1f);
				// Two frames after RemoveLogic, the scene is unloaded and its objects are gone.
				Assert.False(SceneManager.GetSceneByName("Scn_Plain").isLoaded);
				Assert.Null(GameObject.Find("PlainThing"));
			}
		}
	}
}
