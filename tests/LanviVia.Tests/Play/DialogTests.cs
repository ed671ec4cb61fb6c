using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class DialogTests
	{
		static CInsceneDialog Bubble { get { return GameObject.Find("Bubble").GetComponent<CInsceneDialog>(); } }
		static CInsceneDialogObject BubbleData { get { return CBaseDataHandler.GetDataObjectByUIDOrNull<CInsceneDialogObject>(50); } }
		static bool CharShown { get { return CBaseDataHandler.GetDataObjectByUIDOrNull<CInsceneCharackterObject>(51).Enabled; } }
		static bool Speaking { get { return CAudioManager.Instance.IsPlaying("spk_300"); } }

		/// <summary>
		/// Quest 100: dialog 300 in the quest's location (two texts: loca 23 with the character,
		/// the wrench and a camera pan, then no loca id without the character), then dialog 320
		/// that belongs to the sub location Werkstatt. Each text waits its half second, then a tap.
		/// </summary>
		[Fact]
		public void DialogTaskPlaysTextsOneTapEachAndEndsTheQuest()
		{
			using (PlayWorld play = new PlayWorld(null, _w => _w.WriteSound("spk_300", AudioCategory.Speech, 10f)))
			{
				play.Continue(100);
				play.World.RunUntil(() => CDialogController.Instance.m_iDisplayDlgState == CDialogController.EDIALOGSTATE.WAITDELAY);
				Assert.False(CTriggerManager.Instance.Enabled);
				Assert.False(PlayWorld.Enabled("Btn_Exit"));
				Assert.Equal("LanviVia", Bubble.Text);
				Assert.True(BubbleData.Enabled);
				Assert.Equal(new Vector3(100, 50, 0), Bubble.transform.position);
				Assert.True(CharShown);
				Assert.Equal(new Vector3(-100, 0, 0), GameObject.Find("Char").transform.position);
				Assert.Equal(1.5f, GameObject.Find("Char").GetComponent<CInsceneCharacter>().ScaleFactor);
				Assert.True(GameObject.Find("Wrench").activeSelf);
				Assert.Equal(0.5f, CLocationManager.Instance.GetCurLocationCam().m_vDstScroll.x);
				Assert.True(Speaking);

				// a tap before the text's half second is over does not go on
				play.Tap(Vector3.zero);
				Assert.Equal(0, CDialogController.Instance.m_iDisplayStepId);
				play.Seconds(0.5f);
				play.Tap(Vector3.zero);
				play.World.RunUntil(() => CDialogController.Instance.m_iDisplayDlgState == CDialogController.EDIALOGSTATE.WAITDELAY);
				Assert.Equal(1, CDialogController.Instance.m_iDisplayStepId);
				Assert.False(Speaking);
				Assert.Equal("Invalid LokaId", Bubble.Text);
				Assert.False(CharShown);

				play.Seconds(0.5f);
				play.Tap(Vector3.zero);
				play.World.RunUntil(() => PlayWorld.Quests.CurrentTask.uid == 102 && CDialogController.Instance.m_iDisplayDlgState == CDialogController.EDIALOGSTATE.WAITDELAY);
				Assert.Equal("Werkstatt", CLocationManager.Instance.CurLocation);

				play.Seconds(0.5f);
				play.Tap(Vector3.zero);
				play.World.RunUntil(() => play.QuestUid == 190);
				Assert.False(CDialogController.IsDialogRunning());
				Assert.False(BubbleData.Enabled);
			}
		}
	}
}
