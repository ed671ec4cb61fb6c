/*
 * Fills puzzle slots with a random arrangement of the puzzle elements. Randomize gives each slot
 * an element drawn from a shrinking list of the remaining ones, so each element goes to exactly
 * one slot, with an optional random quarter-turn rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using LanviVia.Puzzle;

namespace LanviVia
{
	[AddComponentMenu("Minigames/Puzzle/SlotRandomizer")]
	public class CPuzzleSlotRandomizer : MonoBehaviour
	{
		public CGuiPuzzleSlot[] slots;
		public CGuiPuzzleSlotElement[] elements;

		public void Randomize( bool bWithRotation )
		{
			if( slots == null || elements == null )
			{
				return;
			}

			// Does nothing unless there is exactly one element per slot and at least one slot.
			if( slots.Length != elements.Length || slots.Length == 0 )
			{
				return;
			}

			List<CGuiPuzzleSlotElement> list = new List<CGuiPuzzleSlotElement>();

			foreach( CGuiPuzzleSlotElement elem in elements )
			{
				list.Add( elem );
			}

			foreach( CGuiPuzzleSlot slot in slots )
			{
				int pick = (int)CRandom.NextUint ( (uint)list.Count );
				float rotation = 0.0f;

				if( bWithRotation )
				{
					// A multiple of 90 degrees; for example a draw of 3 gives 270.
					rotation = (float)CRandom.NextUint( 4 ) * 90.0f;
				}

				slot.Init( list[ pick ], rotation );

				// Removing the pick keeps it from being handed to a later slot.
				list.RemoveAt( pick );
			}
		}
	}
}
