/*
 * Menu screen where the player picks a profile icon: picking one resets the current profile,
 * stores the icon, saves and starts a new game, while Back resets and saves the profile and
 * returns to the main menu.
 */
using UnityEngine;
using LanviVia;

namespace LanviVia
{
    class CMenuIcon : CMenuBaseLogic
    {
        public CMenuIcon()
        {
            GuiScene = "Scn_GuiIcon";
        }

        public override void OnLoad()
        {
            base.OnLoad();
        }

        public override void OnStart()
        {
            CSoundManager.Instance.LoadHelpButtonFile(20);
            base.OnStart();
        }

        public override void OnEnd()
        {
            base.OnEnd();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonReleased(_Button, _EventIdentifier);

            if (_EventIdentifier.Equals("Icon_0"))
            {
                HandleIconSelect(0);
            }
            if (_EventIdentifier.Equals("Icon_1"))
            {
                HandleIconSelect(1);
            }
            else if (_EventIdentifier.Equals("Icon_2"))
            {
                HandleIconSelect(2);
            }

            if (_EventIdentifier.Equals("Back"))
            {
                //profile has already been created, is still selected - clear current selected profile for a clean state
                CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().Reset();
                // Saving right after Reset writes the cleared profile, so IsUsed reports it as
                // unused because its icon index is -1.
                CDralaviaMasterManager.Instance.Get<CPersistenceManager>().SaveGame();
                this.menuLogic.SwitchMenu(EMenu.MAIN);
            }
        }

        private void HandleIconSelect(sbyte id)
        {
            // Ids at or above Const.eMAX_ICONS are ignored, and nothing is reset or saved for
            // them.
            if (id >= Const.eMAX_ICONS)
            {
                return;
            }
            // fade music out
            CSoundManager.Instance.ChangeMusicTo(null);
            // store icon idx of profile
            CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().Reset();
            // CProfileData.SetIconIdx caps ids above 2 at 2 and stores id + 2, so icon 1 is saved
            // as 3.
            CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().SetIconIdx(id);
            CDralaviaMasterManager.Instance.Get<CPersistenceManager>().SaveGame();

            // Started only after the save, so the chosen icon is already in the saved data when
            // the game begins.
            CGameManager.Instance.StartGame(true);
        }
    }
}
