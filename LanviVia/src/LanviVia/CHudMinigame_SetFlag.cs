/*
 * A minigame HUD in which the player places flags by toggling buttons, limited by a flag counter.
 * The game is won once the line handler reports all lines visible. OnStartChild looks up and
 * initializes the helpers, and the other handlers rely on them. Button presses keep the counter in
 * step with the selected buttons, and releases play a place or remove sound. OnUpdate moves PLAY
 * to PREWIN, and PREWIN waits for the solution animation before WIN.
 */
using UnityEngine;

using LanviVia;

namespace LanviVia
{
public class CHudMinigame_SetFlag : CGuiHudMinigameBase
{
	
	CButtonHelper _ButtonHelper;
    CFlagCounter _FlagCounter;
    CGuiLineHandlder _LineHandler;

    CSingleShotAnimator _SolutionAnim;
 


    public override void OnStart()
    {
        base.OnStart();


    }
    public override void OnStartChild()
    {
        // Each helper is looked up in the scene, asserted and reset; the solution animation is
        // stopped so it can be played on entering PREWIN.
        _ButtonHelper = FindObjectOfType<CButtonHelper>();
        CDralaviaDebug.Assert(_ButtonHelper != null, "Button Helper not found == null");
        _ButtonHelper.Init();

        _FlagCounter = FindObjectOfType<CFlagCounter>();
        CDralaviaDebug.Assert(_FlagCounter != null, "Cant Find Flag Counter");
        _FlagCounter.Init();

        _LineHandler = FindObjectOfType<CGuiLineHandlder>();
        CDralaviaDebug.Assert(_LineHandler != null, "Cant Find Line Handler");
        _LineHandler.Init();

        _SolutionAnim = FindObjectOfType<CSingleShotAnimator>();
        CDralaviaDebug.Assert(_SolutionAnim != null, "Cant SolutionAnim");
        _SolutionAnim.Stop();
    }
    public override void OnGuiButtonPressed(CGuiButton _Button, string _EventIdentifier)
    {
        base.OnGuiButtonPressed(_Button, _EventIdentifier);


        // Rounder Buttons
        if(_ButtonHelper.Contains(_Button))
        {

            // A newly selected button takes a flag if one is left, otherwise its selection is
            // undone. Taking the last flag calls DisableDependOnSelected(false) on the helper.
            if(_Button.Selected)
            {
                if(_FlagCounter.CanSetFlag())
                {
                    _FlagCounter.IncreaseFlag();

                    if(!_FlagCounter.CanSetFlag())
                    {
                        _ButtonHelper.DisableDependOnSelected(false);
                    }
                }
                else
                {
                    _Button.Selected = false;
                }
            }
            else 
            {
                // Deselecting returns a flag and calls the helper's Play again, the same call made
                // on entering MG_PLAY.
                _FlagCounter.DecreaseFlag();

                _ButtonHelper.Play();
            }
        }

    }

    

    public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier) {
        base.OnGuiButtonReleased(_Button, _EventIdentifier);

        // Sounds play only for check buttons; the button's Selected state picks the place or the
        // remove sound.
        if (_Button.CheckButton)
        {
            if (_Button.Selected)
            {
                CAudioManager.Instance.Play("mg12_16_38_place", PlayType.Once);
            }
            else
            {
                CAudioManager.Instance.Play("mg12_16_38_remove", PlayType.Once);

            }
        }
    }
    public override void OnUpdate()
    {
        base.OnUpdate();

        if (CurState == eMINIGAME_STATE.MG_PLAY)
        {
            _LineHandler.GameUpdate();

            // The line handler is updated first so the visibility check sees this frame's state.
            if (_LineHandler.CheckAllLinesVisible())
            {
                ChangeMinigameState(eMINIGAME_STATE.MG_PREWIN);
            }
        }
        else if (CurState == eMINIGAME_STATE.MG_PREWIN)
        {
            // Without a solution animator PREWIN ends at once; otherwise it waits until the
            // animation stops playing.
            if (_SolutionAnim == null)
            {
                ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                return;
            }

            if (!_SolutionAnim.IsAnimPlaying())
            {
                ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
            }
        }
    }
    protected override void InitMinigameState(eMINIGAME_STATE state)
    {
        switch (state)
        {

            case eMINIGAME_STATE.MG_INIT:
                
                _ButtonHelper.Init();
                _FlagCounter.Init();
                _LineHandler.Init();
                break;
            case eMINIGAME_STATE.MG_PLAY:

                _ButtonHelper.Play();
                break;
            // Buttons are disabled before the solution animation starts.
            case eMINIGAME_STATE.MG_PREWIN:
                _ButtonHelper.Disable();

                if (_SolutionAnim != null)
                    _SolutionAnim.Play();
                break;
            case eMINIGAME_STATE.MG_WIN:
            case eMINIGAME_STATE.MG_LOOSE:
                _ButtonHelper.Disable();
                break;
        }
    }
    /// <summary>
    /// Selects the first three line buttons and takes a flag for each, then runs one line update.
    /// This requires m_ButtonElements to hold at least three entries.
    /// </summary>
    protected override void InitUseCherryCheat()
    {
        _LineHandler.m_ButtonElements[0].Selected = true;
        _FlagCounter.IncreaseFlag();
        
        _LineHandler.m_ButtonElements[1].Selected = true;
        _FlagCounter.IncreaseFlag();

        _LineHandler.m_ButtonElements[2].Selected = true;
        _FlagCounter.IncreaseFlag();

        _LineHandler.GameUpdate();
    }
   

}
}
