/*
 * Runs the logo splash screen, where one or two tk2d sprite logos fade in, hold and fade out in
 * turn before the title menu opens. OnStart finds the logos and sets them fully transparent.
 * OnUpdate then steps through a small state machine built on bFadeIn, fFadeFactor, fStayDelay and
 * curLogoIdx. The back key quits the application at any point.
 */
using UnityEngine;

namespace LanviVia {
// Logo screen
class CMenuLogo : CMenuBaseLogic
{
	/// <summary>
	/// Slot 1 stays null when the "USM" logo is missing, and then only "DRALAVIA" is shown.
	/// </summary>
	private GameObject[] logos = new GameObject[2];
	private float fFadeFactor; 
	private bool bFadeIn = true; 
	private uint curLogoIdx;
	private float fStayDelay;
	private float fStayTime = 2.0f;
	
	public CMenuLogo()
	{
		GuiScene = "Scn_GuiLogo";
	}
	
	public override void OnLoad()
	{
		base.OnLoad();
	}
	
	public override void OnStart()
	{
		base.OnStart();
		
		logos[0] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "USM");
		if (logos[0] == null) {
			logos[0] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "DRALAVIA");
			SetSpriteAlpha(logos[0], 0.0f);
			logos[1] = null; // deactivate second logo
		} else {
			SetSpriteAlpha(logos[0], 0.0f);
			logos[1] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "DRALAVIA");
			SetSpriteAlpha(logos[1], 0.0f);
		}
		fStayDelay = fStayTime;
	}
	
	public override void OnEnd()
	{
		base.OnEnd();
	}
	
	public override void OnUpdate()
	{
		base.OnUpdate();
		
		if (CInputManager.IsBackKeyReleased())
			Application.Quit();
		
		// each logo fades in, stays, then fades out before the next one
		if (bFadeIn) {
			if (fFadeFactor >= 1.0f)
			{
				if (fStayDelay > 0) {
					fStayDelay -= Time.deltaTime;
				} else {
					bFadeIn = false;
					// fFadeFactor is reused as fade-out progress, and alpha is then 1 minus the
					// factor.
					fFadeFactor = 0;
				}
				return;
			}
			else
			{
				// The rate is 2 per second, so each fade takes about 0.5 s. With fStayTime at 2,
				// one logo lasts about 0.5 + 2 + 0.5 = 3 s.
				fFadeFactor += Time.deltaTime * 2.0f;
				fFadeFactor = Mathf.Clamp(fFadeFactor, 0.0f, 1.0f);
				SetSpriteAlpha(logos[curLogoIdx], fFadeFactor);
			}
		} else {
			if (fFadeFactor >= 1.0f) {
				// If slot 1 is null, curLogoIdx still moves to 1 but bFadeIn stays false and the
				// factor stays at 1. On the next frame 1 is not less than 1, so the screen
				// switches to the title.
				if (curLogoIdx < (logos.Length-1))  {
					curLogoIdx++;
					if (logos[curLogoIdx] != null) {
						fFadeFactor = 0;
						fStayDelay = fStayTime;
						bFadeIn = true;
					}
				} else {
					menuLogic.SwitchMenu(EMenu.TITLE);
				}
			} else {
				fFadeFactor += Time.deltaTime * 2.0f;
				fFadeFactor = Mathf.Clamp(fFadeFactor, 0.0f, 1.0f);
				SetSpriteAlpha(logos[curLogoIdx], 1.0f - fFadeFactor);
			}
		}
	}
	
	public void SetSpriteAlpha(GameObject obj, float factor) {
		factor = Mathf.Clamp(factor, 0.0f, 1.0f);
		// The object must carry a tk2dSprite component; the cast reads it by type name.
		tk2dSprite sTk2d = (tk2dSprite)obj.GetComponent("tk2dSprite");
		Color color = sTk2d.color;
		color.a = factor;
		sTk2d.color = color;
	}
	
	public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
	{
		base.OnGuiButtonReleased(_Button, _EventIdentifier);
	}
}
}
