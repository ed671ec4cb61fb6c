/*
 * An OK dialog that shows one text, set by localisation ID or as a literal string, and reports
 * EVENT_ANSWER_OK through the dialog's event dispatcher when the back key is released or the OK
 * button is clicked.
 */
using UnityEngine;

namespace MelveLio
{	
	// OK - Dialog
	[dralaviaCreateWrapper]
	public class CSuMOkDialog : CSuMDialogBase
	{
		public const int EVENT_ANSWER_OK	= 100;
		
		public CGuiTextComponent	m_TextComp;
	
		public CGuiButton 			m_OkButton;
		
		public void SetText(int aLocaId)
		{
			// Without an assigned text component, the child named "DlgText" is looked up again on
			// every call.
			if(m_TextComp!=null) {
				m_TextComp.LocaId= aLocaId;
			} else {
				CGuiTextComponent comp= CUnityUtils.FindGameObject(gameObject, "DlgText").GetComponent<CGuiTextComponent>();
				comp.LocaId= aLocaId;	
			}
		}
		
		public void SetTextAsString(string aText)
		{
			if(m_TextComp!=null) {
				m_TextComp.Text= aText;
			} else {
				CGuiTextComponent comp= CUnityUtils.FindGameObject(gameObject, "DlgText").GetComponent<CGuiTextComponent>();
				comp.Text= aText;
			}
		}
		
		public override void Update()
		{
			base.Update();
			
			if(CInputManager.IsBackKeyReleased()) {
				
				// The back key answers OK even when the button is hidden. The press sound plays
				// only for a visible, enabled OK button that is not a CGuiBackButton and has a
				// sound other than "#NONE#".
				m_EventDispatcher.DispatchDralaviaEvent(EVENT_ANSWER_OK);
				
				CGuiBackButton ok= m_OkButton as CGuiBackButton;
				if(ok==null && m_OkButton!=null && m_OkButton.IsVisible() && m_OkButton.Enabled) {
					if(m_OkButton.SfxPress!=null && m_OkButton.SfxPress.Length>0 && m_OkButton.SfxPress!="#NONE#") {
						CAudioManager.Instance.Play(m_OkButton.SfxPress);
					}
				}
			}
		}

		public override void OnGuiButtonEvent(CGuiButton _Button, CStateObjects.EState _eState, string _EventIdentifier) 
		{
			base.OnGuiButtonEvent(_Button, _eState, _EventIdentifier);

			// Fires only for the OK button, when the reported state is not pressed while the
			// button's own state still is and the pointer is over it.
			if(_eState!=CStateObjects.EState.STATE_PRESSED &&
			   _Button.m_eState==CStateObjects.EState.STATE_PRESSED &&
			   _Button.GetMouseOver()) {

				if(m_OkButton!=null && m_OkButton==_Button) {
					m_EventDispatcher.DispatchDralaviaEvent(EVENT_ANSWER_OK);
				}
			}
		}
	}
	
}
