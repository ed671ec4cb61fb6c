/*
 * A yes/no dialog that reports the answer by dispatching EVENT_ANSWER_YES or EVENT_ANSWER_NO
 * through its event dispatcher. Its text can be set by loca id or as a plain string, on m_TextComp
 * or, if that is unassigned, on a child found by the name DlgText. An optional group shows an
 * available/max count and is hidden again with the dialog. Releasing the back key answers no.
 */
using UnityEngine;

namespace MelveLio
{
    [dralaviaCreateWrapper]
    public class CSuMYesNoDialog : CSuMDialogBase
    {
        public const int EVENT_ANSWER_YES = 100;
        public const int EVENT_ANSWER_NO = 101;

        public CGuiTextComponent m_TextComp = null;
        public CGuiButton m_YesButton = null;
        public CGuiButton m_NoButton = null;
        public CGuiElement m_CherryGroup = null;
        public CGuiTextComponent m_CherryText = null;

        public override void Hide()
        {
            base.Hide();
            HideCherry();
        }

        public void SetText(int aLocaId)
        {
            // Without an assigned m_TextComp, the child DlgText is looked up on every call and
            // must carry a CGuiTextComponent.
            if (m_TextComp != null)
            {
                m_TextComp.LocaId = aLocaId;
            }
            else
            {
                GameObject GameObj;
                CGuiTextComponent TxtComp;

                GameObj = CUnityUtils.FindGameObject(this.gameObject, "DlgText");
                TxtComp = GameObj.GetComponent<CGuiTextComponent>();
                TxtComp.LocaId = aLocaId;
            }
        }

        public void SetTextAsString(string aText)
        {
            if (m_TextComp != null)
            {
                m_TextComp.Text = aText;
            }
            else
            {
                GameObject GameObj;
                CGuiTextComponent TxtComp;

                GameObj = CUnityUtils.FindGameObject(this.gameObject, "DlgText");
                TxtComp = GameObj.GetComponent<CGuiTextComponent>();
                TxtComp.Text = aText;
            }
        }

        public void ShowCherry(int aviable, int max)
        {
            if (m_CherryText != null)
            {
                // ShowCherry(3, 5) shows 3/5. The text is set even when the group is not assigned.
                m_CherryText.Text = string.Format("{0}/{1}", aviable, max);
            }

            if (m_CherryGroup != null)
            {
                m_CherryGroup.Enabled = m_CherryGroup.RenderActive = true;
            }
        }

        public void HideCherry()
        {
            if (m_CherryGroup != null)
            {
                m_CherryGroup.Enabled = m_CherryGroup.RenderActive = false;
            }
        }

        public override void Update()
        {
            base.Update();

            if (CInputManager.IsBackKeyReleased())
            {
                // The no event is dispatched on each reported back-key release, before the sound
                // check and regardless of its result.
                m_EventDispatcher.DispatchDralaviaEvent(EVENT_ANSWER_NO);
                if (m_NoButton != null)
                {
                    CGuiBackButton backButton = m_NoButton as CGuiBackButton;
                    // The no button's press sound plays only if the button is not a
                    // CGuiBackButton, is visible and enabled, and has a sound name that is
                    // non-empty and not #NONE#.
                    if ((backButton == null)
                    && (m_NoButton.IsVisible())
                    && (m_NoButton.Enabled)
                    && (m_NoButton.SfxPress != null)
                    && (m_NoButton.SfxPress.Length > 0)
                    && (m_NoButton.SfxPress != "#NONE#"))
                    {
                        CAudioManager.Instance.Play(m_NoButton.SfxPress, PlayType.Once);
                    }
                }
            }
        }

        public override void OnGuiButtonEvent(CGuiButton _Button,
            CStateObjects.EState _eState,
            string _EventIdentifier)
        {
            base.OnGuiButtonEvent(_Button, _eState, _EventIdentifier);

            // An answer fires only when the event state is not pressed, the button's own state is
            // still pressed, and the pointer is over the button. Nothing is dispatched while the
            // pointer is off it.
            if ((_eState != CStateObjects.EState.STATE_PRESSED)
            && (_Button.m_eState == CStateObjects.EState.STATE_PRESSED)
            && (_Button.GetMouseOver()))
            {
                // A button that matches neither field dispatches nothing.
                if ((m_YesButton != null) && (m_YesButton == _Button))
                {
                    m_EventDispatcher.DispatchDralaviaEvent(EVENT_ANSWER_YES);
                }
                else if ((m_NoButton != null) && (m_NoButton == _Button))
                {
                    m_EventDispatcher.DispatchDralaviaEvent(EVENT_ANSWER_NO);
                }
            }
        }
    }
}
