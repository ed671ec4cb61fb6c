/*
 * Tests quest ordering and lookup in the quest data handler, and the timing of a delay task. The
 * first test puts two quests into the handler's private list by reflection. It then rebuilds the
 * shared data registry, so the quests can be stepped through in list order and found by uid.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace LanviViaTests
{
	public class QuestDataTests
	{
		public QuestDataTests()
		{
			EngineHost.Reset();
		}

		[Fact]
		public void QuestsFollowTheirListOrderAndAreRegisteredByUid()
		{
			CQuestData first = new CQuestData();
			CQuestData last = new CQuestData();
			CQuestDataHandler handler = new GameObject("Quests").AddComponent<CQuestDataHandler>();
			typeof(CQuestDataHandler).GetField("m_QuestList", BindingFlags.NonPublic | BindingFlags.Instance)
				.SetValue(handler, new List<CQuestData> { first, last });

			// Rebuilt after the list is injected, so the uid lookup below can find the quests.
			CBaseDataHandler.RebuildData();

			// Passing null gives the first quest; asking after the last quest gives null.
			Assert.Same(first, handler.GetNextQuest(null));
			Assert.Same(last, handler.GetNextQuest(first));
			Assert.Null(handler.GetNextQuest(last));
			Assert.Same(last, CBaseDataHandler.GetDataObjectByUIDOrNull<CQuestData>(last.uid));
		}

		[Fact]
		public void ADelayTaskFinishesAfterItsSecondsCountedFromItsStart()
		{
			CQuestTaskDelay delay = new CQuestTaskDelay();
			delay.m_fDelay = 2.0f;
			delay.StartTask();
			delay.OnUpdateTask(1.5f);
			Assert.False(delay.TraceFinished());
			// 1.5 s plus 0.5 s reaches the 2 s delay exactly, and that counts as finished.
			delay.OnUpdateTask(0.5f);
			Assert.True(delay.TraceFinished());

			// Starting again resets the counted time, so the task is unfinished once more.
			delay.StartTask();
			Assert.False(delay.TraceFinished());
		}
	}
}
