/*
 * Drives the credits menu, which opens either on an advertisement group or directly on the
 * animated credits text. OnStart finds the back button, text animation, ad group and its close
 * button, turns all of them off, then enables one path depending on sbOpenWithAdvertisement.
 * Closing the ad enables Back and starts the text; Back returns to the main menu, and OnEnd clears
 * the credits music.
 */
#region

using UnityEngine;

#endregion

namespace LanviVia
{
    class CMenuCredits : CMenuBaseLogic
    {
        /// <summary>
        /// Static, so the choice is shared by every instance and read each time OnStart runs.
        /// </summary>
        public static bool sbOpenWithAdvertisement = true;
        private CGuiButton m_BackButton;
        private Animation m_TextAnim;
        private CGuiElement m_GrpAdvertisement;
        private CGuiButton m_CloseAdvertisement;

        public CMenuCredits()
        {
            GuiScene = "Scn_GuiCredits";
        }


        /************************ GameSceneCtrl ***************************/
        public override void OnLoad()
        {
            base.OnLoad();
        }


        /************************ GameSceneCtrl ***************************/
        public override void OnStart()
        {
            base.OnStart();

            m_BackButton = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Back").GetComponent<CGuiButton>();
            SetButtonEnabled(m_BackButton, false, true);

            var goTextAnim = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "TextAnim").GetComponent<CGuiElement>();
            m_TextAnim = goTextAnim.GetComponent<Animation>();
            // Stopped so the text does not play behind the advertisement; it is started only once
            // the ad is absent or closed.
            m_TextAnim.Stop();

            m_GrpAdvertisement =
                CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "OtherGames").GetComponent<CGuiElement>();

            SetElementEnabled(m_GrpAdvertisement, false);

            m_CloseAdvertisement = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "BtnCloseOtherGames")
                .GetComponent<CGuiButton>();
            SetButtonEnabled(m_CloseAdvertisement, false, true);

            if (sbOpenWithAdvertisement)
            {
                SetElementEnabled(m_GrpAdvertisement, true);
                SetButtonEnabled(m_CloseAdvertisement, true, true);
            }
            else
            {
                SetButtonEnabled(m_BackButton, true, true);
                m_TextAnim.Play();
            }

            CSoundManager.Instance.ChangeMusicTo("msc_ddfk_credits");
        }

        public override void OnEnd()
        {
            base.OnEnd();
            CSoundManager.Instance.ChangeMusicTo(null);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonReleased(_Button, _EventIdentifier);

            // Compares event identifiers rather than button references, so any button sending Back
            // leaves the menu.
            if (_EventIdentifier.Equals("Back"))
            {
                menuLogic.SwitchMenu(EMenu.MAIN);
            }
            else if (_EventIdentifier.Equals("CloseOtherGames"))
            {
                // The ad group and its close button are turned off before the credits text starts.
                SetElementEnabled(m_GrpAdvertisement, false);
                SetButtonEnabled(m_CloseAdvertisement, false, true);
                SetButtonEnabled(m_BackButton, true, true);
                m_TextAnim.Play();
            }
        }
    }
}
