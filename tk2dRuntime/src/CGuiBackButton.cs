/*
 * Makes a GUI button also fire when the hardware back key is released. In ScreenUpdate, a visible
 * and enabled instance takes top button priority, plays its press sound, shows itself as pressed
 * and raises its event, then runs the base update. ScreenPostUpdate re-arms a static flag shared
 * by all instances and undoes the pressed look.
 */
using UnityEngine;



[ExecuteInEditMode]
public class CGuiBackButton : CGuiButton
{ private static bool bBlockOtherBack = true;
  private bool m_bAppendBackToIdentifier = false;
  private bool m_bFiredByHW = false;

  /// <summary>
  /// When set true, back-key events carry EventIdentifier plus "_BACK", letting handlers tell them
  /// from clicks.
  /// </summary>
  public bool AbbendBackByHwEvent { set { m_bAppendBackToIdentifier = value; } }
//--------------------------------------------------------------------------------------------------------------------------------
  public override void ScreenUpdate()
  {
    if ( false == this.IsVisible() || this.Enabled == false )
      return;
		
    // The first instance to see the release sets the flag, which blocks all other instances until
    // a ScreenPostUpdate clears it.
    if ( true == CInputManager.IsBackKeyReleased() && bBlockOtherBack == false)
    { bBlockOtherBack = true;
		  // Maximum priority makes this button win over any other button competing for the input.
		  CGuiButton.HighestPriority       = float.MaxValue;
  		CGuiButton.HighestPriorityButton = this;

      Debug.Log("PlaySound BACK ...\n");
      // play sound
      if ( SfxPress != null && SfxPress.Length > 0 )
      { if (SfxPress != "#NONE#")
          CAudioManager.Instance.Play ( SfxPress,      PlayType.Once );
      }
      else if ( CGuiButton.SfxPressDefault != null && CGuiButton.SfxPressDefault.Length > 0 && CGuiButton.SfxPressDefault != "#NONE#" )
        CAudioManager.Instance.Play ( CGuiButton.SfxPressDefault, PlayType.Once );
      // play sound END

      m_bFiredByHW = true;
		  // This pressed state is undone in ScreenPostUpdate through m_bFiredByHW.
		  this.SetMouseOver(true);
      this.m_eState = CStateObjects.EState.STATE_PRESSED;
      if ( m_bAppendBackToIdentifier == true )
          this.OnGuiButtonEvent(this, CStateObjects.EState.STATE_NORMAL,this.EventIdentifier + "_BACK");
      else
          this.OnGuiButtonEvent(this, CStateObjects.EState.STATE_NORMAL,this.EventIdentifier);
    }

    base.ScreenUpdate();
	}
//--------------------------------------------------------------------------------------------------------------------------------
  public override void ScreenPostUpdate(CGuiElement _Parent)
  {
	  base.ScreenPostUpdate(_Parent);
	  
	  // Re-arms back-key handling for the next update pass.
	  bBlockOtherBack = false;
	  
	  if ( m_bFiredByHW )
    {
		  m_bFiredByHW = false;
		  this.SetMouseOver(false);
      this.m_eState = CStateObjects.EState.STATE_NORMAL;
		}

    m_bBlockSoundPlay = false;
	}
//--------------------------------------------------------------------------------------------------------------------------------
}
