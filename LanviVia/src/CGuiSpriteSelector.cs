using System;

using UnityEngine;

// now there are some helper functions meant for selecting specific
// sprites in any kind of dynamic controls.
[AddComponentMenu("Helper/Sprites/Tk2dSpriteSelector")]
public class CGuiSpriteSelector : MonoBehaviour
{
	public tk2dSprite[] m_Sprites = null;

	public void SetVisible(bool bVis)
	{
		if (m_Sprites == null)
			return;
		// Stops at the first null entry; sprites after it are not touched.
		foreach (var item in m_Sprites)
		{
			if (item == null)
				break;
			item.gameObject.active = bVis;
		}
	}

	public void SetSpriteId(UInt32 id)
	{
		if (m_Sprites == null)
			return;
		foreach (var item in m_Sprites)
		{
			if (item == null)
				break;
			item.spriteId = (int)id;
		}
	}
}
