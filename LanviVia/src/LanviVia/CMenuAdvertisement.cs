/*
 * Menu logic for the advertisement GUI scene. Starting it loads help button file -1. Releasing the
 * "Back" button switches to the main menu and saves the preference data. Every other override only
 * forwards to the base menu logic.
 */
using UnityEngine;

namespace LanviVia
{
  class CMenuAdvertisement : CMenuBaseLogic
  {
    public CMenuAdvertisement()
      : base()
    {
      GuiScene = "Scn_GuiAdvertisement";
    }

    public override void OnLoad()
    {
      base.OnLoad();
    }

    public override void OnStart()
    {
      base.OnStart();

      CSoundManager.Instance.LoadHelpButtonFile(-1);
    }

    public override void OnEnd()
    {
      base.OnEnd();
    }

    public override void OnUpdate()
    {
      base.OnUpdate();
    }

    public override void OnGuiButtonPressed(CGuiButton _Button, string _EventIdentifier)
    {
      base.OnGuiButtonPressed(_Button, _EventIdentifier);
    }
  
    public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
    {
      base.OnGuiButtonReleased(_Button, _EventIdentifier);

      if(_EventIdentifier.Equals("Back"))
      {
        menuLogic.SwitchMenu(EMenu.MAIN);
        CDralaviaMasterManager.Instance.Get<CPersistenceManager>().SavePreferencesData();
      }
    }
  }
}
