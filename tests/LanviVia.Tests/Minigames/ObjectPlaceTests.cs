using LanviVia;
using UnityEngine;
using Xunit;
using State = LanviVia.CGuiHudMinigameBase.eMINIGAME_STATE;

namespace MinigameTests
{
	/// <summary>
	/// The HUD's help button (the main menu has a "Btn_Help" too).
	/// </summary>
	static class HudHelp
	{
		public static bool Shown
		{
			get { return GameObject.Find("Scn_HudMinigameBase/Menu/Btn_Help").GetComponent<CGuiButton>().IsVisible(); }
		}

		public static void Click(MinigameWorld _Mg)
		{
			_Mg.World.Click(new Vector3(512 - 450, 384 + 330, 0));
		}
	}

	/// <summary>
	/// prefabs/mg03 and mg05: a flag item holding two flags, a ball item holding one ball, two flag
	/// slots, one ball slot, three fail icons and two help markers.
	/// </summary>
	public class ObjectPlaceTests
	{
		static void Place(MinigameWorld _Mg, string _Item, string _Slot)
		{
			_Mg.Click("Btn_Item" + _Item);
			_Mg.Click("Btn_Slot" + _Slot);
		}

		static bool Filled(string _Slot)
		{
			return GameObject.Find("Btn_Slot" + _Slot).GetComponent<CSlot>().RenderSlot;
		}

		static int FailsShown()
		{
			int shown = 0;
			foreach (CGuiElement fail in Object.FindObjectOfType<CGuiFailCount>().m_Fails)
			{
				shown += fail.RenderActive ? 1 : 0;
			}
			return shown;
		}

		[Fact]
		public void EveryItemOnASlotOfItsTypeWins()
		{
			using (MinigameWorld mg = new MinigameWorld(3))
			{
				Place(mg, "Flag", "Flag1");
				Assert.True(Filled("Flag1"));
				Assert.False(GameObject.Find("Btn_ItemFlag").GetComponent<CItem>().Empty);
				Place(mg, "Flag", "Flag2");
				Assert.True(GameObject.Find("Btn_ItemFlag").GetComponent<CItem>().Empty);
				Assert.Equal(State.MG_PLAY, mg.State);
				Place(mg, "Ball", "Ball");
				Assert.Equal(State.MG_WIN, mg.State);
				Assert.Equal(0, FailsShown());
			}
		}

		[Fact]
		public void ThirdWrongDropLosesAndRestartClearsTheBoard()
		{
			using (MinigameWorld mg = new MinigameWorld(5))
			{
				Place(mg, "Flag", "Flag1");
				// a filled slot takes no second item, even of its type
				Place(mg, "Flag", "Flag1");
				Assert.Equal(1, FailsShown());
				Assert.False(GameObject.Find("Btn_ItemFlag").GetComponent<CItem>().Empty);
				Place(mg, "Ball", "Flag2");
				Assert.False(Filled("Flag2"));
				Assert.Equal(State.MG_PLAY, mg.State);
				Place(mg, "Ball", "Flag2");
				Assert.Equal(3, FailsShown());
				Assert.Equal(State.MG_LOOSE, mg.State);

				mg.RunUntilState(State.MG_LOOSE_POPUP);
				mg.Click("Btn_Restart");
				mg.StartPlay();
				Assert.False(Filled("Flag1"));
				Assert.Equal(0, FailsShown());
				Place(mg, "Flag", "Flag1");
				Place(mg, "Flag", "Flag2");
				Assert.True(GameObject.Find("Btn_ItemFlag").GetComponent<CItem>().Empty);
			}
		}

		[Fact]
		public void HelpAfterThirtySecondsPointsFromTheHeldItemToAFreeSlot()
		{
			using (MinigameWorld mg = new MinigameWorld(3))
			{
				mg.Click("Btn_ItemBall");
				mg.Seconds(29);
				Assert.False(HudHelp.Shown);
				mg.Seconds(1.5f);
				HudHelp.Click(mg);
				GameObject[] signals = { GameObject.Find("Help0"), GameObject.Find("Help1") };
				Vector3 item = GameObject.Find("Btn_ItemBall").transform.position;
				Vector3 slot = GameObject.Find("Btn_SlotBall").transform.position;
				Assert.Contains(signals, s => s.transform.position == new Vector3(item.x, item.y, 5));
				Assert.Contains(signals, s => s.transform.position == slot);
				// help is used up for the round, and the next pick hides the markers
				Assert.False(HudHelp.Shown);
				mg.Click("Btn_ItemFlag");
				Assert.False(signals[0].activeSelf || signals[1].activeSelf);
			}
		}
	}
}
