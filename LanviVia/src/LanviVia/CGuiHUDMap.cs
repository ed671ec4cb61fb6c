/*
 * Drives a map HUD in which one of six location buttons is the current quest destination.
 * SetDestinationLocation looks up the name in the fixed location list and stores its index and the
 * task to notify. SetVisible then enables only that button. Releasing that button plays a sound,
 * scales it to 1.25 and starts a 0.25 second countdown in OnUpdate, which shrinks it back and then
 * calls NotifyHit on the task. OnStart must run first, because it fills the button array that the
 * other methods read.
 */
using UnityEngine;

namespace LanviVia
{
	/// <summary>
	/// CGuiHUDMap GUI-Scene implementation
	/// </summary>
	public class CGuiHUDMap : LanviVia.CGuiLogicBase
	{
		// Constructor
		public CGuiHUDMap()
		{
			GuiScene = "Scn_HudMap";
		}
		
		// Methods
		public override void OnStart()
		{
			// Get button from scene and check for valid references
			for (int i=0; i<m_szLocationNames.Length; i++)
			{
				// Button slot i belongs to the location name at the same index, so both arrays
				// must keep the same order and length.
				m_pLocationButtons[i] = CUnityUtils.FindGameObject(this.GuiScreens[0].gameObject, m_szLocationNames[i]).GetComponent<CGuiButton>();
				CDralaviaDebug.Assert(m_pLocationButtons[i] != null, "Cant find: " + m_szLocationNames[i]);

				// Every button starts disabled until SetVisible shows the destination.
				CGuiLogicBase.SetElementEnabled(m_pLocationButtons[i], false);
			}
						
			base.OnStart();
		}
		
		public override void OnEnd()
		{	
			
			base.OnEnd();
		}
		
		public override void SetVisible(bool bVisible)
		{
			base.SetVisible(bVisible);
			
			if(bVisible)
			{
				// Enable button and register receiver(this) on first time
				for (int i=0; i<m_pLocationButtons.Length; i++)
				{
					// Only the destination button is enabled. With index -1 every button stays
					// disabled.
					CGuiLogicBase.SetButtonEnabled(m_pLocationButtons[i], i == m_iLocalDstLocIdx, true);
					if (i == m_iLocalDstLocIdx && null == m_pLocationButtons[i] && m_TaskToNotify != null)
					{
						m_TaskToNotify.NotifyHit();
					}
				}
			}
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			
			if(m_fDoDelayedNotify >= 0f)
			{
				m_fDoDelayedNotify -= UnityEngine.Time.deltaTime;
				if(null != m_FeedbackAnimButton)
				{
					// Example: halfway through, 0.125 of 0.25 seconds is left, so fTime is 0.5 and
					// the scale is 1.125. It reaches 1.0 when the timer hits zero.
					float fTime = 1f - (m_fDoDelayedNotify/m_fDelayLoopTime);
					float fScale = 1.25f - 0.25f * fTime;
					m_FeedbackAnimButton.gameObject.transform.localScale = new Vector3(fScale, fScale, fScale);
				}
				if(m_fDoDelayedNotify <= 0f)
				{
					// Setting -1 stops the countdown, so the task is notified only once per
					// release.
					m_fDoDelayedNotify = -1f;
					if(m_TaskToNotify != null)
					{
						m_TaskToNotify.NotifyHit();
					}
				}
			}
		}
		
		public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
		{
			base.OnGuiButtonReleased(_Button, _EventIdentifier);
			for (int i=0; i<m_pLocationButtons.Length; i++)
			{
				if (_Button != null && _Button == m_pLocationButtons[i] && i == m_iLocalDstLocIdx)
				{
					CAudioManager.Instance.Play("sfx_map_sc_switch");
					m_fDoDelayedNotify = m_fDelayLoopTime;
					m_FeedbackAnimButton = _Button;
					m_FeedbackAnimButton.gameObject.transform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
					// The button's state is reset and its update cycle runs at once, so it does
					// not stay in its pressed look during the feedback animation.
					_Button.m_eState = CStateObjects.EState.STATE_NORMAL;
					_Button.Update();
					_Button.ScreenUpdate();
					_Button.ScreenPostUpdate(_Button.Parent);
				}
			}
		}
		
		
		private string[] m_szLocationNames = new string[6] {
			"Schrottplatz",
			"Marktplatz",
			"Hafen",
			"Festplatz",
			"Sportplatz",
			"Promenade",
		};
		
		private CGuiButton[] m_pLocationButtons = new CGuiButton[6];
		private float m_fDelayLoopTime = 0.25f;
		private float m_fDoDelayedNotify = -1f;
		private CQuestTaskBase m_TaskToNotify = null;
		private CGuiButton m_FeedbackAnimButton = null;
		public bool SetDestinationLocation(string _dstLoc, CQuestTaskBase _task)
		{
			if(string.IsNullOrEmpty(_dstLoc) || _task == null)
			{
				return false;
			}
			// The old destination and task are cleared first, so a name that is not in the list
			// leaves nothing to notify.
			m_TaskToNotify = null;
			m_iLocalDstLocIdx = -1;
			for (int i=0; i<m_szLocationNames.Length; i++)
			{
				if (m_szLocationNames[i] == _dstLoc)
				{
					m_iLocalDstLocIdx = i;
				}
			}
			if (m_iLocalDstLocIdx >= 0)
			{
				m_TaskToNotify = _task;
			}
			// True only when the name exactly matches one of the six entries.
			return m_iLocalDstLocIdx >= 0;
		}
		private int m_iLocalDstLocIdx = -1;
	}
}
