/*
 * Init hides each non-null image in m_Items, clearing both RenderActive and Enabled; m_ItemSounds
 * is just held.
 */
using UnityEngine;

namespace LanviVia
{
	[AddComponentMenu("Minigames/Memory/ItemHandler")]
	public class CMemoryItemHandler : MonoBehaviour
	{
		public void Init()
		{
			foreach(CGuiImage mImage in m_Items)
			{
				if(mImage != null)
				{
					mImage.RenderActive = mImage.Enabled = false;
				}
			}
		}

		public CGuiImage[] m_Items;
		public string[] m_ItemSounds;
	}
}
