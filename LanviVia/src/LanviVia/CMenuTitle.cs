/*
 * Title screen logic. It loads the title GUI scene, starts the title music, and plays a spoken
 * take on the first update. The Next button stays disabled until that take finishes. After that,
 * pressing the mouse button switches to the main menu and stops the take, and the back key quits
 * the application at any time.
 */
using Hashtable = System.Collections.Hashtable;
using UnityEngine;

namespace LanviVia
{
    class CMenuTitle : CMenuBaseLogic
    {
        CGuiButton m_ButNext;
        float m_fDelay = 0.025f;
        bool m_bPlayTitleTake = true;
        bool m_bPlayNextTake = true;

        public CMenuTitle() : base()
        {
            GuiScene = "Scn_GuiTitle";
        }

        public override void OnLoad()
        {
            base.OnLoad();
        }

        public override void OnStart()
        {
            base.OnStart();
            m_ButNext = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Next").GetComponent<CGuiButton>();
            SetButtonEnabled(m_ButNext, false, true);
            CSoundManager.Instance.ChangeMusicTo("msc_ddfk_menu_title");
        }

        public override void OnEnd()
        {
            // Clears the music when the title screen ends.
            CSoundManager.Instance.ChangeMusicTo(null);
            base.OnEnd();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (CInputManager.IsBackKeyReleased())
            {
                Application.Quit();
            }
            if (m_bPlayTitleTake)
            {
                // Playing the take on the first update and then clearing the flag makes it start
                // only once.
                CSoundManager.Instance.PlayTakeFile(1, false);
                m_bPlayTitleTake = false;
            }
            else
            {
                if (m_bPlayNextTake)
                {
                    // Enables Next once the take ends. From then on any mouse press, not only one
                    // on the button, leaves the title screen.
                    if (!CSoundManager.Instance.IsTakeFilePlaying())
                    {
                        SetButtonEnabled(m_ButNext, true, true);
                        m_bPlayNextTake = false;
                    }
                }
                else
                {
                    if (m_fDelay > 0)
                    {
                        m_fDelay -= Time.deltaTime;
                    }
                }
            }
            if (!m_bPlayNextTake && !m_bPlayTitleTake && Input.GetMouseButton(0))
            {
                menuLogic.SwitchMenu(EMenu.MAIN);
                CSoundManager.Instance.StopTakeFile();
            }
        }


        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonReleased(_Button, _EventIdentifier);
        }
    }
}
