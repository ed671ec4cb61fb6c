/*
 * GUI logic that owns a list of screens and passes its update, post-update and end calls on to
 * each of them. It also turns button state changes into pressed, released and tipped callbacks
 * that subclasses override. Screens join through AddScreen, and lookups search the screens' object
 * hierarchies by name or by component type.
 */
using System;
using System.Collections.Generic;
 
using UnityEngine;
 
 

public class CLogicGui: CLogic, IGuiCallbackReceiver
{
	private List<CGuiScreen>			m_GuiScreens;
		
	public CLogicGui()
	{
		m_bScreenInit = false;
	}
	
	public override void OnParams(CLogicParams _Params)
	{
		base.OnParams(_Params);
	}

	public override void OnStart ()
	{
		base.OnStart();
	}
	
	public override void OnUpdate ()
	{
		base.OnUpdate();
		foreach (CGuiScreen GuiScreen in GuiScreens)
		{
			if (GuiScreen != null)
			{
				GuiScreen.ScreenUpdate();
			}
		}
	}
	
	public override void PostUpdate()
	{
		foreach (CGuiScreen GuiScreen in GuiScreens)
		{
			if (GuiScreen != null)
			{
				GuiScreen.ScreenPostUpdate();
			}
		}
	}
	
	public override void OnEnd ()
	{
		CDralaviaDebug.LogWarning("Destroying: " + Convert.ToString(Scene));
		
		foreach (CGuiScreen GuiScreen in GuiScreens)
		{
			// The gameObject check skips screens whose object is already gone; each screen gets
			// OnEnd before its object is destroyed.
			if (GuiScreen != null &&
				GuiScreen.gameObject != null)
			{
				GuiScreen.OnEnd();
				GameObject.Destroy(GuiScreen.gameObject);
			}
		}
		
		// The base end call runs only after every screen has been ended and destroyed.
		base.OnEnd();
	}

	
	public virtual void OnGuiEvent (string _EventName, bool _bEventBegin)
	{
	}
	
	public virtual void OnGuiButtonEvent(CGuiButton _Button, CStateObjects.EState _eState, string _EventIdentifier)
	{
		// _eState is the incoming state and _Button.m_eState is the button's current one, so a
		// press fires once, on the transition into pressed.
		if (_eState == CStateObjects.EState.STATE_PRESSED				  &&
			_Button.m_eState != CStateObjects.EState.STATE_PRESSED)
		{
			OnGuiButtonPressed(_Button, _EventIdentifier);
		}
		else if (_eState != CStateObjects.EState.STATE_PRESSED 			  &&
				 _Button.m_eState == CStateObjects.EState.STATE_PRESSED   &&
				_Button.GetMouseOver())
		{
			// Leaving pressed while the pointer is still over the button counts as a click. Tip
			// buttons fire only when IsTipValid, and a release away from the button fires nothing.
			if (_Button.m_bTipButton)
            {
				if (_Button.IsTipValid)
				{
					OnGuiButtonTipped(_Button, _EventIdentifier);
				}
            }
			else
			{
				OnGuiButtonReleased(_Button, _EventIdentifier);
			}
		}
	}

	public virtual void OnGuiButtonTipped (CGuiButton _Button, string _EventIdentifier)
	{
	}
	public virtual void OnGuiButtonPressed (CGuiButton _Button, string _EventIdentifier)
	{
	}
	public virtual void OnGuiButtonReleased (CGuiButton _Button, string _EventIdentifier)
	{
	}
		
	public CGuiElement FindElement (string _ElementName)
	{
		CDralaviaDebug.Log("FindElement: " + _ElementName);
		foreach (CGuiScreen GuiScreen in GuiScreens)
		{
			if (GuiScreen != null)
			{
				CDralaviaDebug.Log("Searching in: " + GuiScreen.name);
				GameObject Obj = CUnityUtils.FindGameObject(GuiScreen.gameObject, _ElementName);
				
				if (Obj != null)
				{
					// The first match in list order wins; the result is null if the found object
					// has no CGuiElement.
					return Obj.GetComponent<CGuiElement>();
				}
			}
			else
			{
				CDralaviaDebug.Log("Searching in: NULL");
			}
		}
		return null;
	}
	
	public List<T>FindElements <T>()
		where T: CGuiElement
	{
		foreach (CGuiScreen GuiScreen in GuiScreens)
		{
			if (GuiScreen != null)
			{
				// Only the first non-null screen is searched, and with no such screen the method
				// returns null.
				return CUnityUtils.FindScripts<T>(GuiScreen.gameObject, null);
			}
		}
		
		return null;
	}

	public string GuiScene { 
		get { return Scene; } 
		set { Scene = value; } 
	}
	
	public List<CGuiScreen> GuiScreens {
		get
		{
			if (m_GuiScreens != null)
			{
				return m_GuiScreens;
			}
			// A shared static empty list lets the loops run without null checks; adding to it
			// would affect every instance that has no screens.
			return s_EmptyScreenList;
		}
		set
		{
			m_GuiScreens = value;
		}
	}

	static private List<CGuiScreen>	s_EmptyScreenList = new List<CGuiScreen>(0);
	
	internal void AddScreen(CGuiScreen _GuiScreen)
	{
		CDralaviaDebug.LogWarning("Adding: " + Convert.ToString(_GuiScreen.name));
		
		// make sure the list exists
		if (m_GuiScreens == null)
		{
			m_GuiScreens = new List<CGuiScreen>();
		}
		
		// remove dead ones
		while (m_GuiScreens.Remove(null));
		
		// add
		m_GuiScreens.Add(_GuiScreen);
	}
}
