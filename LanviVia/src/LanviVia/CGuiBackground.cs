/*
 * Shows or hides the "ImageSwitcher" object on the first screen of the background GUI scene.
 * HideLoadingImages stores the wanted state, so OnStart can apply it if it was set before the
 * scene started.
 */
using UnityEngine;

namespace LanviVia
{
	/// <summary>
	/// CGuiBackground GUI-Scene implementation
	/// </summary>
	internal class CGuiBackground : CLogicGui
	{
		// Constructor
		public CGuiBackground()
		{
			GuiScene = "Scn_GuiBackground";
		}
		
		// Methods
		public override void OnStart()
		{			
			base.OnStart();

			GameObject goImageSwitcher = CUnityUtils.FindGameObject(this.GuiScreens[0].gameObject, "ImageSwitcher");
			if(goImageSwitcher)
			{
				goImageSwitcher.active = !bHideImages;
			}

			bStarted = true;
		}

		bool bHideImages;
		bool bStarted;
		
		public void HideLoadingImages(bool bHide)
		{
			bHideImages = bHide;

			// Before OnStart the screen may not exist yet, so only the stored flag is set and
			// OnStart applies it later.
			if(bStarted)
			{
				GameObject goImageSwitcher = CUnityUtils.FindGameObject(this.GuiScreens[0].gameObject, "ImageSwitcher");
				if(goImageSwitcher)
				{
					goImageSwitcher.active = !bHide;
				}
			}
		}
	}
}
