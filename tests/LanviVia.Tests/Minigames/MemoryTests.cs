/*
 * Memory minigame tests: WatchSequence records, frame by frame, which items light up until the
 * buttons take taps again, and the tests then click those items back by name or tap a wrong one.
 * Each round's sequence has to be watched before any click, because WatchSequence returns only
 * after the buttons have been disabled and then enabled. LoseRound chains both to reach the lose
 * popup.
 */
using System.Collections.Generic;
using LanviVia;
using UnityEngine;
using Xunit;
using State = LanviVia.CGuiHudMinigameBase.eMINIGAME_STATE;

namespace MinigameTests
{
	public class MemoryTests
	{
		/// <summary>
		/// Index i is both the item in m_Items and the button name Click uses, so a watched index
		/// maps straight back to a tap.
		/// </summary>
		static readonly string[] Names = { "Bell", "Horn", "Drum" };

		/// <summary>
		/// As a player watches: the items that light up, in order, until the buttons take taps.
		/// </summary>
		static List<int> WatchSequence(MinigameWorld _Mg)
		{
			CMemoryItemHandler items = Object.FindObjectOfType<CMemoryItemHandler>();
			CButtonHelper buttons = Object.FindObjectOfType<CButtonHelper>();
			List<int> shown = new List<int>();
			// Last frame's RenderActive per item, so only an off-to-on change is recorded; the
			// same item twice in a row counts twice only if it goes dark in between.
			bool[] lit = new bool[Names.Length];
			bool waited = false;
			_Mg.RunUntil(() =>
			{
				for (int i = 0; i < Names.Length; i++)
				{
					if (items.m_Items[i].RenderActive && !lit[i])
					{
						shown.Add(i);
					}
					lit[i] = items.m_Items[i].RenderActive;
				}
				// Ends on the first enabled frame after a disabled one, so buttons still enabled
				// before playback don't end the watch; leaving MG_PLAY or 900 frames ends it too.
				bool taking = buttons.m_GameButtons[0].m_eState != CStateObjects.EState.STATE_DISABLED;
				waited |= !taking;
				return (waited && taking) || _Mg.State != State.MG_PLAY;
			}, 900);
			return shown;
		}

		static void Repeat(MinigameWorld _Mg, List<int> _Sequence)
		{
			foreach (int i in _Sequence)
			{
				_Mg.Click(Names[i]);
			}
		}

		static CGuiButton HelpButton()
		{
			return GameObject.Find("Scn_HudMinigameBase/Menu/Btn_Help").GetComponent<CGuiButton>();
		}

		static void LoseRound(MinigameWorld _Mg)
		{
			List<int> seq = WatchSequence(_Mg);
			// Any item but the first one shown, e.g. seq[0] = 2 gives (2 + 1) % 3 = 0, Bell.
			_Mg.Click(Names[(seq[0] + 1) % Names.Length]);
			_Mg.RunUntilState(State.MG_LOOSE_POPUP);
		}

		[Fact]
		public void RepeatingTheGrowingSequenceTwiceWins()
		{
			using (MinigameWorld mg = new MinigameWorld(9, true))
			{
				Assert.IsType<CHudMinigame_Memory>(mg.Hud);
				List<int> first = WatchSequence(mg);
				Assert.Equal(2, first.Count);
				Repeat(mg, first);

				List<int> second = WatchSequence(mg);
				Assert.Equal(3, second.Count);
				Assert.Equal(first, second.GetRange(0, 2));
				Assert.Equal(1u, Object.FindObjectOfType<CGuiLampDisplay>().SuccessCount);
				Repeat(mg, second);

				mg.RunUntilState(State.MG_WIN_POPUP);
				mg.Click("Btn_Next");
				mg.RunUntil(() => mg.World.IsRunning("Scn_GuiMain"));
			}
		}

		[Fact]
		public void OneWrongTapLoses()
		{
			using (MinigameWorld mg = new MinigameWorld(19))
			{
				List<int> seq = WatchSequence(mg);
				mg.Click(Names[seq[0]]);
				Assert.Equal(State.MG_PLAY, mg.State);
				mg.Click(Names[(seq[1] + 1) % Names.Length]);
				mg.RunUntilState(State.MG_LOOSE);
				Assert.Equal(0u, Object.FindObjectOfType<CGuiLampDisplay>().SuccessCount);
				Assert.False(Object.FindObjectOfType<CButtonHelper>().m_GameButtons[0].Enabled);
			}
		}

		[Fact]
		public void HelpAfterThreeLossesLightsTheCheatLampAndOneRoundWins()
		{
			using (MinigameWorld mg = new MinigameWorld(9))
			{
				for (int round = 1; round <= 3; round++)
				{
					LoseRound(mg);
					Assert.Equal(round == 3, HelpButton().IsVisible());
					if (round < 3)
					{
						mg.Click("Btn_Restart");
						mg.StartPlay();
					}
				}
				mg.Seconds(0.5f);
				mg.World.Click(HelpButton().GetScreen().GuiCamera.WorldToScreenPoint(HelpButton().transform.position));
				Assert.True(Object.FindObjectOfType<CGuiLampDisplay>().m_CheatElement[0].RenderActive);
				mg.StartPlay();

				Repeat(mg, WatchSequence(mg));
				mg.RunUntilState(State.MG_WIN);
			}
		}
	}
}
