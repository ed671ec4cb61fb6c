/*
 * A dialog that starts hidden and reports each visibility change to its listeners. SetVisible
 * switches Enabled and RenderActive together and dispatches an opened or closed event. Start hides
 * the dialog and then marks it started, and Show plays a popup sound before showing it.
 */
using UnityEngine;

public class CSuMDialogBase : CGuiElement
{
	public string dialogId
	{
		get;
		set;
	}

	public const int EVENT_DIALOG_OPENED=0;
		
	public const int EVENT_DIALOG_CLOSED=1;
	
	bool m_bStarted = false;

	protected CDralaviaEventDispatcher m_EventDispatcher;
	
	public CSuMDialogBase()
	{
		m_EventDispatcher = new CDralaviaEventDispatcher(this);
	}
		

	public void AddDralaviaEventListener(IDralaviaEventListener aEventListener)
	{
		m_EventDispatcher.AddDralaviaEventListener(aEventListener);
	}

	public void RemoveDralaviaEventListener(IDralaviaEventListener aEventListener)
	{
		m_EventDispatcher.RemoveDralaviaEventListener(aEventListener);
	}

	public override void Start ()
	{
		base.Start ();
		
		// Hiding here dispatches a closed event even though the dialog was never opened.
		SetVisible(false);
		
		m_bStarted = true;
	}
	
	public void Show()
	{
		CAudioManager.Instance.Play("sfx_me_popup_info");
		SetVisible(true);		
	}
	
	public virtual void Hide()
	{
		SetVisible(false);
	}
	
	public void SetVisible(bool bVisible)
	{
		Enabled = bVisible;
		RenderActive = bVisible;
	
		if(bVisible)
		{
			m_EventDispatcher.DispatchDralaviaEvent(EVENT_DIALOG_OPENED);
		}
		else
		{
			m_EventDispatcher.DispatchDralaviaEvent(EVENT_DIALOG_CLOSED);
		}	
	}

	public bool IsStarted
	{
		get
		{
			return m_bStarted;
		}
	}

}
