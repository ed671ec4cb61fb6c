/*
 * Base logic for menu screens that links a help button to a help sound. OnStart finds a button
 * named Btn_Help on the first GUI screen and tags it with the HELP identifier. Releasing that
 * button toggles the help sound, and each update keeps the button's selected state in step with
 * whether the sound is playing. Static helpers set text on an element and its child text
 * components, and enable or disable elements and buttons.
 */
using System;
using Hashtable = System.Collections.Hashtable;
using UnityEngine;

namespace LanviVia
{
	
	public class CMenuBaseLogic : CLogicGui
	{
        protected CGuiButton m_BtnHelp;

        private CMenuLogic m_MenuLogic;

        public CMenuBaseLogic()
        {
			
        }

        public override void OnLoad()
        {
            base.OnLoad();
        }

        public override void OnStart()
        {
            base.OnStart();
            GameObject btnHelp = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Help");
            if (btnHelp != null)
            {
                m_BtnHelp = btnHelp.GetComponent<CGuiButton>();
                if (m_BtnHelp != null)
                {
                    // The HELP identifier is what OnGuiButtonReleased matches to toggle the sound.
                    m_BtnHelp.EventIdentifier = "HELP";
                    m_BtnHelp.Selected = false;
                }
            }
        }

        public override CLogicResult OnRemove()
        {
            return base.OnRemove();
        }

        public CMenuLogic menuLogic
		{
			get { return m_MenuLogic; }
			set { m_MenuLogic = value; }
		}

        public override void OnUpdate()
        {
            base.OnUpdate();
            // Screens without a help button skip the sync.
            if (m_BtnHelp == null)
            {
                return;
            }
            // Selected mirrors playback, so the button shows as pressed exactly while the help
            // sound plays, including after the sound stops by itself.
            if (CSoundManager.Instance.IsHelpButtonSoundPlaying())
            {
                if (m_BtnHelp.Selected == false)
                {
                    m_BtnHelp.Selected = true;
                }
            }
            else
            {
                if (m_BtnHelp.Selected == true)
                {
                    m_BtnHelp.Selected = false;
                }
            }
        }


        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonReleased(_Button, _EventIdentifier);
            if (_EventIdentifier.Equals("HELP"))
            {
                if (CSoundManager.Instance.IsHelpButtonSoundPlaying())
                {
                    CSoundManager.Instance.StopHelpButtonSound();
                }
                else
                {
                    CSoundManager.Instance.PlayHelpButtonSound();
                }
            }
        }

        /// <summary>
        /// The element's own text component always gets the text. uiCount then limits how many
        /// components returned by GetComponentsInChildren also get it, and that list can include
        /// the element's own component. With uiCount 0 only the first step runs. Example: with
        /// uiCount 2 and three components found, the first two are set.
        /// </summary>
        public static void ChangeText(CGuiElement _obj, string text, uint uiCount)
        {
            if (_obj == null)
            {
                return;
            }
            CGuiTextComponent goName = _obj.GetComponent<CGuiTextComponent>();
            if ((bool)goName)
            {
                goName.Text = text;
            }
            uint uiCurCount = 0;
            if (uiCount == 0)
            {
                return;
            }
            CGuiTextComponent[] comps = _obj.GetComponentsInChildren<CGuiTextComponent>();
            foreach (CGuiTextComponent c in comps)
            {
                if (uiCurCount < uiCount)
                {
                    if (c != null)
                    {
                        c.Text = text;
                    }
                    ++uiCurCount;
                }
                else
                {
                    break;
                }
            }
        }


        public static void SetButtonEnabled(CGuiButton button, bool bEnabled, bool bImmediately)
        {
            if (button == null)
            {
                return;
            }
            SetElementEnabled(button, bEnabled);
            // An enabled button is put in STATE_NORMAL and a disabled one in STATE_DISABLED.
            button.m_eState = bEnabled ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED;
        }

        public static void SetElementEnabled(CGuiElement elem, bool bEnabled)
        {
            if (elem == null)
            {
                return;
            }
            // Both flags get the same value, keeping rendering and the enabled state in step.
            elem.RenderActive = bEnabled;
            elem.Enabled = bEnabled;
        }


    }
}
