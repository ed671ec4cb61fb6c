/*
 * Settings menu on the Scn_GuiSettings GUI scene that mirrors the music, effects and speech
 * preferences onto three toggle buttons. Pressing a button writes its Selected state back into the
 * preferences, and releasing Back returns to the main menu and saves them.
 */
using System;

namespace LanviVia
{
    class CMenuSettings : CMenuBaseLogic
    {
        #region GUI Elements
        private CGuiButton m_BtnMusik;
        private CGuiButton m_BtnEffect;
        private CGuiButton m_BtnSpeech;
        #endregion

        public CMenuSettings()
        {
            GuiScene = "Scn_GuiSettings";
        }

        #region General
        public override void OnLoad()
        {
            base.OnLoad();
        }

        public override void OnStart()
        {
            base.OnStart();

            // The buttons are looked up by name under the first GUI screen, so base.OnStart must
            // already have filled GuiScreens.
            m_BtnMusik = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Music").GetComponent<CGuiButton>();
            m_BtnMusik.Selected = CDralaviaMasterManager.Instance.Get<CPersistenceManager>().preferencesData.MusikOn;

            m_BtnEffect = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Effects").GetComponent<CGuiButton>();
            m_BtnEffect.Selected = CDralaviaMasterManager.Instance.Get<CPersistenceManager>().preferencesData.EffectOn;

            m_BtnSpeech = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Speech").GetComponent<CGuiButton>();
            m_BtnSpeech.Selected = CDralaviaMasterManager.Instance.Get<CPersistenceManager>().preferencesData.SpeechOn;

            // LoadTakeFile turns id 15 into the help sound name Take_NS_015.
            CSoundManager.Instance.LoadHelpButtonFile(15);

        }

        public override void OnEnd()
        {
            base.OnEnd();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
        }
        #endregion

        public override void OnGuiButtonPressed(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonPressed(_Button, _EventIdentifier);

            // Only the in-memory preference changes here; this class saves only when Back is
            // released.
            if (_EventIdentifier.Equals("Music"))
            {
                CDralaviaMasterManager.Instance.Get<CPersistenceManager>().preferencesData.MusikOn = m_BtnMusik.Selected;
            }
            else if (_EventIdentifier.Equals("Effects"))
            {
                CDralaviaMasterManager.Instance.Get<CPersistenceManager>().preferencesData.EffectOn = m_BtnEffect.Selected;
            }
            else if (_EventIdentifier.Equals("Speech"))
            {
                CDralaviaMasterManager.Instance.Get<CPersistenceManager>().preferencesData.SpeechOn = m_BtnSpeech.Selected;
            }
        }

        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonReleased(_Button, _EventIdentifier);

            if (_EventIdentifier.Equals("Back"))
            {
                menuLogic.SwitchMenu(EMenu.MAIN);
                // The save follows the menu switch request and is the only save call in this
                // class.
                CDralaviaMasterManager.Instance.Get<CPersistenceManager>().SavePreferencesData();
            }
        }
    }
}
