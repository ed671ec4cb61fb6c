using LanviVia;
using UnityEngine;
using Xunit;
using State = LanviVia.CGuiHudMinigameBase.eMINIGAME_STATE;

namespace MinigameTests
{
	/// <summary>
	/// prefabs/mg06 and mg16: root A wants TYPE_1, root B TYPE_2, three slots each (the top one
	/// kept free); A holds [T1, T2], B holds [T2, T1].
	/// </summary>
	public class DragDropTests
	{
		// screen point of root A (0) or B (1), slot 0..2 from the bottom
		static Vector3 At(int _Root, int _Slot)
		{
			return new Vector3(_Root == 0 ? 312 : 712, 284 + 100 * _Slot, 0);
		}

		static string MovesLeft()
		{
			return GameObject.Find("txt_MovesLeft").GetComponent<CGuiTextBox>().Text;
		}

		static string TypeAt(int _Root, int _Slot)
		{
			LanviVia.DragAndDrop.CGuiDragAndDropRootSlot root = null;
			foreach (var r in Object.FindObjectsOfType<LanviVia.DragAndDrop.CGuiDragAndDropRootSlot>())
			{
				if (r.name == (_Root == 0 ? "RootA" : "RootB")) root = r;
			}
			var element = root.m_Slots[_Slot].currentElement;
			return element == null ? "-" : element.m_eType.ToString();
		}

		[Fact]
		public void ThreeDragsSortBothRootsAndWin()
		{
			using (MinigameWorld mg = new MinigameWorld(6))
			{
				Assert.Equal("45", MovesLeft());
				mg.Drag(At(0, 1), At(1, 1));
				Assert.Equal("TYPE_2", TypeAt(1, 2));
				// the T1 in B goes over with the T2 lying on it
				mg.Drag(At(1, 1), At(0, 1));
				Assert.Equal("TYPE_1", TypeAt(0, 1));
				Assert.Equal("TYPE_2", TypeAt(0, 2));
				mg.Drag(At(0, 2), At(1, 1));
				Assert.Equal(State.MG_WIN, mg.State);
				Assert.Equal("42", MovesLeft());
				// the dragged item lies on its new slot
				Vector3 onSlot = GameObject.Find("RootB").GetComponent<LanviVia.DragAndDrop.CGuiDragAndDropRootSlot>().m_Slots[1].transform.position;
				Assert.Equal(onSlot, GameObject.Find("A1").transform.position);
			}
		}

		[Fact]
		public void TheLastMoveUsedUpLoses()
		{
			using (MinigameWorld mg = new MinigameWorld(16))
			{
				Assert.Equal("28", MovesLeft());
				for (int i = 0; i < 14; i++)
				{
					mg.Drag(At(0, 1), At(1, 1));
					mg.Drag(At(1, 2), At(0, 1));
				}
				Assert.Equal(State.MG_LOOSE, mg.State);
				Assert.Equal("0", MovesLeft());
			}
		}

		[Fact]
		public void RefusedPickupsAndDropsCostNoMove()
		{
			using (MinigameWorld mg = new MinigameWorld(6))
			{
				mg.Drag(At(0, 1), At(1, 1));
				Assert.Equal("44", MovesLeft());
				// B is full: its bottom item has two above and cannot be lifted
				mg.Drag(At(1, 0), At(0, 1));
				Assert.Equal("TYPE_2", TypeAt(1, 0));
				// A's last item finds no room in B and goes back
				mg.Drag(At(0, 0), At(1, 1));
				Assert.Equal("TYPE_1", TypeAt(0, 0));
				Assert.Equal(new Vector2(-200, -100), (Vector2)GameObject.Find("A0").transform.position);
				// dropped back on its own root
				mg.Drag(At(0, 0), At(0, 2));
				Assert.Equal("TYPE_1", TypeAt(0, 0));
				Assert.Equal("44", MovesLeft());
				Assert.Equal(State.MG_PLAY, mg.State);
			}
		}

		[Fact]
		public void HelpAfterThirtySecondsSwapsAWrongItemIntoPlace()
		{
			using (MinigameWorld mg = new MinigameWorld(6))
			{
				mg.Seconds(29);
				Assert.False(HudHelp.Shown);
				mg.Seconds(1.5f);
				Assert.True(HudHelp.Shown);
				HudHelp.Click(mg);
				// A's T2 changed places with B's T1, which sorts both
				Assert.Equal("TYPE_1", TypeAt(0, 1));
				Assert.Equal("TYPE_2", TypeAt(1, 1));
				Assert.Equal(State.MG_WIN, mg.State);
				Assert.Equal("45", MovesLeft());
			}
		}
	}
}
