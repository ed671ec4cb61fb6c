/*
 * Implements a clickable GUI element that runs in two passes each frame. ScreenUpdate hit-tests
 * the mouse and requests a state through ChangeState; ScreenPostUpdate then commits that request,
 * plays the press sound, toggles selection, raises the button event and shows the matching state
 * object. Static priority fields are shared by all buttons, so that within a frame only the
 * highest-priority requester keeps its pending state. m_eNextState carries the request between the
 * two passes. A button can also join an ancestor CGuiButtonGroup and ease its scale toward a
 * target for each state.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CGuiButton : CGuiElement
{
	/// <summary>
	/// Target scales indexed by the state's integer value; used only when m_bUseStateScales is set
	/// and m_bUseDefaultScales is off, and entry 3 is the scale for any selected button.
	/// </summary>
	public Vector3[] m_vStateScales;

	public bool m_bUseDefaultScales = true;

	public bool m_bUseStateScales;

	private bool m_bMouseOver;

	[SerializeField]
	private bool m_bSelected;

	[SerializeField]
	private bool m_bCheckButton;

	[SerializeField]
	private GameObject m_SelectedObj;

	[SerializeField]
	private GameObject m_SelectedOverObj;

	[SerializeField]
	private GameObject m_SelectedPressedObj;

	[SerializeField]
	private float m_Priority;

	[SerializeField]
	public bool m_bTipButton;

	[SerializeField]
	public CGuiElement m_TipValidElement;

	/// <summary>
	/// Seconds left in which releasing a tip button still counts; set from m_fMaxTipReleaseDelay on
	/// press and counted down to zero in ScreenPostUpdate.
	/// </summary>
	private float m_fCurTipDelay;

	[SerializeField]
	private bool m_bIsGroupButton;

	private object m_UserData;

	private CGuiButtonGroupCallback m_GroupCallback;

	private CGuiButtonGroup m_ButtonGroup;

	private static string s_SfxPressDefault;

	private static bool s_bBlockedByOtherButtons;

	private static float s_Priority;

	private static CGuiButton s_HighestPriorityButton;

	private float m_fStateTime;

	private Vector3 m_vLastScale;

	protected bool m_bBlockSoundPlay;

	public CStateObjects m_StateObjects = new CStateObjects();

	public CStateObjects.EState m_eState = CStateObjects.EState.STATE_NORMAL;

	/// <summary>
	/// State requested in ScreenUpdate and committed in ScreenPostUpdate; STATE_EOL means nothing
	/// is pending.
	/// </summary>
	private CStateObjects.EState m_eNextState = CStateObjects.EState.STATE_EOL;

	[SerializeField]
	private string m_EventIdentifier = string.Empty;

	[SerializeField]
	private string m_SfxPress = string.Empty;

	[SerializeField]
	public float m_fMaxTipReleaseDelay = -1f;

	/// <summary>
	/// Starts true so no events are raised while Fire1 is still held from before the button
	/// appeared; it clears on the first post-update with Fire1 released and never turns on again.
	/// </summary>
	private bool m_bLocked = true;

	/// <summary>
	/// Buttons whose Priority is below this limit never register hover.
	/// </summary>
	public static int s_iPrioOverLimit = -999999;

	private static IGuiButtonFilter s_ButtonFilter = null;

	/// <summary>
	/// Default targets indexed by state; entry 3 also serves every selected button.
	/// </summary>
	public static Vector3[] s_vStateScales = new Vector3[]
	{
		Vector3.zero,
		Vector3.one,
		new Vector3(1.1f, 1.1f, 1f),
		new Vector3(1.15f, 1.15f, 1f),
		Vector3.one
	};

	public static IGuiButtonFilter ButtonFilter
	{
		get
		{
			return CGuiButton.s_ButtonFilter;
		}
		set
		{
			CGuiButton.s_ButtonFilter = value;
		}
	}

	protected void SetMouseOver(bool _bMouseOver)
	{
		this.m_bMouseOver = _bMouseOver;
	}

	/// <summary>
	/// With m_fMaxTipReleaseDelay 0.5, a press sets the countdown to 0.5; releasing after 0.3 s
	/// leaves 0.2 and is valid, while releasing after 0.6 s leaves 0 and is not. A delay of zero or
	/// less means no time limit.
	/// </summary>
	public bool IsTipValid
	{
		get
		{
			if (!this.m_bMouseOver)
			{
				return false;
			}
			if (!this.IsOverTipValid)
			{
				return false;
			}
			if (this.m_fMaxTipReleaseDelay <= 0f)
			{
				return true;
			}
			return this.m_fCurTipDelay > 0f;
		}
	}

	/// <summary>
	/// True when no tip element is set or the cursor lies inside it.
	/// </summary>
	public bool IsOverTipValid
	{
		get
		{
			return this.m_TipValidElement == null || this.m_TipValidElement.HitTest(Input.mousePosition);
		}
	}

	public bool IsGroupButton
	{
		get
		{
			return this.m_bIsGroupButton;
		}
		set
		{
			this.m_bIsGroupButton = value;
		}
	}

	public CGuiButtonGroupCallback GroupCallback
	{
		get
		{
			return this.m_GroupCallback;
		}
		set
		{
			this.m_GroupCallback = value;
		}
	}

	public GameObject SelectedObject
	{
		get
		{
			return this.m_SelectedObj;
		}
		set
		{
			this.m_SelectedObj = value;
		}
	}

	public GameObject SelectedOverObject
	{
		get
		{
			return this.m_SelectedOverObj;
		}
		set
		{
			this.m_SelectedOverObj = value;
		}
	}

	public GameObject SelectedPressedObject
	{
		get
		{
			return this.m_SelectedPressedObj;
		}
		set
		{
			this.m_SelectedPressedObj = value;
		}
	}

	public static bool BlockedByOtherButtons
	{
		get
		{
			return CGuiButton.s_bBlockedByOtherButtons;
		}
		set
		{
			CGuiButton.s_bBlockedByOtherButtons = value;
		}
	}

	public object UserData
	{
		get
		{
			return this.m_UserData;
		}
		set
		{
			this.m_UserData = value;
		}
	}

	public string SfxPress
	{
		get
		{
			return this.m_SfxPress;
		}
		set
		{
			this.m_SfxPress = value;
		}
	}

	public bool CheckButton
	{
		get
		{
			return this.m_bCheckButton;
		}
		set
		{
			this.m_bCheckButton = value;
		}
	}

	public static string SfxPressDefault
	{
		get
		{
			return CGuiButton.s_SfxPressDefault;
		}
		set
		{
			CGuiButton.s_SfxPressDefault = value;
		}
	}

	public CStateObjects.EState NextState
	{
		get
		{
			return this.m_eNextState;
		}
		set
		{
			this.m_eNextState = value;
		}
	}

	public string EventIdentifier
	{
		get
		{
			return this.m_EventIdentifier;
		}
		set
		{
			this.m_EventIdentifier = value;
		}
	}

	public bool Selected
	{
		get
		{
			return this.m_bSelected;
		}
		set
		{
			this.m_bSelected = value;
			// The group callback is told before the overlays are refreshed.
			if (this.m_GroupCallback != null)
			{
				this.m_GroupCallback.OnSelection(this, this.m_bSelected);
			}
			this.HandleSelectedState();
		}
	}

	/// <summary>
	/// Shows the selected overlay that matches the current state; the over and pressed overlays
	/// fall back to the plain selected object when unset. All of them are hidden first, so an
	/// unselected button shows none.
	/// </summary>
	private void HandleSelectedState()
	{
		CGuiElement cGuiElement = null;
		CGuiElement cGuiElement2 = null;
		CGuiElement cGuiElement3 = null;
		if (this.m_SelectedObj)
		{
			cGuiElement = this.m_SelectedObj.GetComponent<CGuiElement>();
		}
		if (this.m_SelectedOverObj)
		{
			cGuiElement2 = this.m_SelectedOverObj.GetComponent<CGuiElement>();
		}
		else
		{
			cGuiElement2 = cGuiElement;
		}
		if (this.m_SelectedPressedObj)
		{
			cGuiElement3 = this.m_SelectedPressedObj.GetComponent<CGuiElement>();
		}
		else
		{
			cGuiElement3 = cGuiElement;
		}
		if (cGuiElement != null)
		{
			cGuiElement.RenderActive = false;
		}
		if (cGuiElement2 != null)
		{
			cGuiElement2.RenderActive = false;
		}
		if (cGuiElement3 != null)
		{
			cGuiElement3.RenderActive = false;
		}
		if (!this.m_bSelected)
		{
			return;
		}
		switch (this.m_eState)
		{
		case CStateObjects.EState.STATE_DISABLED:
		case CStateObjects.EState.STATE_NORMAL:
		case CStateObjects.EState.STATE_ALERT:
		case CStateObjects.EState.STATE_EOL:
			if (cGuiElement != null)
			{
				cGuiElement.RenderActive = true;
			}
			break;
		case CStateObjects.EState.STATE_OVER:
			if (cGuiElement2 != null)
			{
				cGuiElement2.RenderActive = true;
			}
			break;
		case CStateObjects.EState.STATE_PRESSED:
			if (cGuiElement3 != null)
			{
				cGuiElement3.RenderActive = true;
			}
			break;
		}
	}

	public float Priority
	{
		get
		{
			return this.m_Priority;
		}
		set
		{
			this.m_Priority = value;
		}
	}

	public static float HighestPriority
	{
		get
		{
			return CGuiButton.s_Priority;
		}
		set
		{
			CGuiButton.s_Priority = value;
		}
	}

	public static CGuiButton HighestPriorityButton
	{
		get
		{
			return CGuiButton.s_HighestPriorityButton;
		}
		set
		{
			CGuiButton.s_HighestPriorityButton = value;
		}
	}

	public override void Start()
	{
		this.SearchAndSetupButtonGroup();
		this.m_eNextState = CStateObjects.EState.STATE_EOL;
		this.m_bMouseOver = false;
		this.m_vLastScale = base.transform.localScale;
		base.Start();
	}

	/// <summary>
	/// Walks up the ancestors to the first CGuiButtonGroup and registers with it, passing the
	/// depth: 1 for the parent, 2 for the grandparent and so on.
	/// </summary>
	private void SearchAndSetupButtonGroup()
	{
		if (base.gameObject.transform.parent != null && this.m_bIsGroupButton)
		{
			GameObject gameObject = base.gameObject.transform.parent.gameObject;
			int num = 1;
			while (gameObject != null)
			{
				CGuiButtonGroup component = gameObject.GetComponent<CGuiButtonGroup>();
				if (component != null)
				{
					// A refused registration ends the search and leaves the button without a
					// group.
					if (!component.AddButton(this, num))
					{
						break;
					}
					this.m_ButtonGroup = component;
					if (this.m_bSelected)
					{
						this.m_ButtonGroup.Select(this);
					}
					break;
				}
				else
				{
					if (gameObject.transform != null && gameObject.transform.parent != null)
					{
						gameObject = gameObject.transform.parent.gameObject;
					}
					else
					{
						gameObject = null;
					}
					num++;
				}
			}
		}
	}

	/// <summary>
	/// Works out hover and queues state requests; nothing is committed here.
	/// </summary>
	public override void ScreenUpdate()
	{
		base.Update();
		if (this.IsVisible() && this.Enabled)
		{
			if (this.m_vStateScales != null && this.m_bUseStateScales)
			{
				this.UpdateScaling();
			}
			// Hover is recomputed from the hit test each frame and not carried over.
			this.m_bMouseOver = false;
			if (CInputManager.Instance != null && this.HitTest(Input.mousePosition) && !CGuiButton.BlockedByOtherButtons)
			{
				if (this.m_bTipButton)
				{
					if (this.IsOverTipValid)
					{
						this.m_bMouseOver = true;
					}
				}
				else
				{
					this.m_bMouseOver = true;
				}
			}
			if (this.Priority < (float)CGuiButton.s_iPrioOverLimit)
			{
				this.m_bMouseOver = false;
			}
			bool button = Input.GetButton("Fire1");
			bool buttonDown = Input.GetButtonDown("Fire1");
			// A press starts only from NORMAL, on the frame Fire1 goes down, and not while
			// DISABLED is pending.
			if (this.m_eState == CStateObjects.EState.STATE_NORMAL && this.m_eNextState != CStateObjects.EState.STATE_DISABLED && this.m_bMouseOver && buttonDown)
			{
				this.ChangeState(CStateObjects.EState.STATE_PRESSED);
			}
			if (this.m_eState == CStateObjects.EState.STATE_OVER)
			{
				this.ChangeState(CStateObjects.EState.STATE_PRESSED);
			}
			// Letting go of Fire1 while pressed requests NORMAL, which ScreenPostUpdate treats as
			// the release.
			if (this.m_eState == CStateObjects.EState.STATE_PRESSED && !button)
			{
				this.ChangeState(CStateObjects.EState.STATE_NORMAL);
			}
		}
	}

	/// <summary>
	/// Queues the request only if it is new, the filter allows it, and this button outranks the
	/// current static highest priority. For example, with the highest at 0, a button of priority 5
	/// claims it; a later one of 3 is ignored; one of 8 takes over and wipes the first one's
	/// pending request. Equal priority cannot take over.
	/// </summary>
	private void ChangeState(CStateObjects.EState eWantedState)
	{
		if (eWantedState != this.m_eState && this.m_eNextState != eWantedState && (CGuiButton.s_ButtonFilter == null || (CGuiButton.s_ButtonFilter != null && CGuiButton.s_ButtonFilter.ButtonAllowed(this))) && CGuiButton.HighestPriority < this.m_Priority)
		{
			if (CGuiButton.HighestPriorityButton != null)
			{
				CGuiButton.HighestPriorityButton.RestoreLastState();
			}
			CGuiButton.HighestPriority = this.Priority;
			CGuiButton.HighestPriorityButton = this;
			this.m_vLastScale = base.transform.localScale;
			this.m_eNextState = eWantedState;
			this.m_fStateTime = 0f;
		}
	}

	/// <summary>
	/// Drops the pending request of a button that was outranked.
	/// </summary>
	private void RestoreLastState()
	{
		this.m_eNextState = CStateObjects.EState.STATE_EOL;
	}

	/// <summary>
	/// Commits the pending state, then refreshes which state and selection objects render.
	/// </summary>
	public override void ScreenPostUpdate(CGuiElement _Parent)
	{
		if (this.m_fCurTipDelay > 0f)
		{
			// Counts the tip window down, never below zero.
			this.m_fCurTipDelay = Mathf.Clamp(this.m_fCurTipDelay - Time.deltaTime, 0f, this.m_fCurTipDelay);
		}
		bool flag = !this.IsVisible() || !this.Enabled;
		if (flag)
		{
			base.ScreenPostUpdate(_Parent);
			return;
		}
		if (this.m_eNextState != CStateObjects.EState.STATE_EOL && CGuiButton.HighestPriority > this.Priority && !this.m_bBlockSoundPlay)
		{
			if (this.m_SfxPress != null && this.m_SfxPress.Length > 0)
			{
				if (this.m_SfxPress != "#NONE#")
				{
					CAudioManager.Instance.Play(this.m_SfxPress, PlayType.Once);
				}
			}
			else if (CGuiButton.s_SfxPressDefault != null && CGuiButton.s_SfxPressDefault != string.Empty)
			{
				CAudioManager.Instance.Play(CGuiButton.s_SfxPressDefault, PlayType.Once);
			}
		}
		// Only a real change is applied; this runs once per commit, then the pending slot is
		// reset.
		if (this.m_eNextState != CStateObjects.EState.STATE_EOL && this.m_eState != this.m_eNextState)
		{
			// Entering PRESSED plays the button's own sound, or the default when it has none; the
			// marker string suppresses the sound entirely.
			if (this.m_eNextState == CStateObjects.EState.STATE_PRESSED && this.m_eState != CStateObjects.EState.STATE_PRESSED && CAudioManager.Instance != null)
			{
				if (!this.m_bTipButton)
				{
					if (!this.m_bBlockSoundPlay)
					{
						if (this.m_SfxPress != null && this.m_SfxPress.Length > 0)
						{
							if (this.m_SfxPress != "#NONE#")
							{
								CAudioManager.Instance.Play(this.m_SfxPress, PlayType.Once);
							}
						}
						else
						{
							CAudioManager.Instance.Play(CGuiButton.s_SfxPressDefault, PlayType.Once);
						}
					}
				}
				else if (this.m_fMaxTipReleaseDelay > 0f)
				{
					// Tip buttons start the release window here instead of sounding on press.
					this.m_fCurTipDelay = this.m_fMaxTipReleaseDelay;
				}
			}
			if (this.m_bTipButton)
			{
				// A tip button acts on release from PRESSED, and only while IsTipValid holds.
				if (this.m_eNextState != CStateObjects.EState.STATE_PRESSED && this.m_eState == CStateObjects.EState.STATE_PRESSED && this.IsTipValid)
				{
					if (this.CheckButton)
					{
						this.Selected = !this.Selected;
					}
					if (!this.m_bBlockSoundPlay)
					{
						if (this.m_SfxPress != null && this.m_SfxPress.Length > 0)
						{
							if (this.m_SfxPress != "#NONE#")
							{
								CAudioManager.Instance.Play(this.m_SfxPress, PlayType.Once);
							}
						}
						else
						{
							CAudioManager.Instance.Play(CGuiButton.s_SfxPressDefault, PlayType.Once);
						}
					}
				}
			}
			else if (this.CheckButton && this.m_eNextState == CStateObjects.EState.STATE_PRESSED)
			{
				this.Selected = !this.Selected;
			}
			// Events are held back until the initial Fire1 hold has ended.
			if (!this.m_bLocked)
			{
				this.OnGuiButtonEvent(this, this.m_eNextState, this.EventIdentifier);
			}
			switch (this.m_eNextState)
			{
			case CStateObjects.EState.STATE_DISABLED:
			case CStateObjects.EState.STATE_NORMAL:
			case CStateObjects.EState.STATE_OVER:
			case CStateObjects.EState.STATE_ALERT:
				break;
			case CStateObjects.EState.STATE_PRESSED:
				// Check buttons toggle themselves, so only plain buttons are selected through the
				// group on press.
				if (this.m_ButtonGroup != null && !this.CheckButton)
				{
					this.m_ButtonGroup.Select(this);
				}
				break;
			default:
				break;
			}
			// Capturing the current scale and zeroing the timer makes UpdateScaling ease from here
			// toward the new state's target.
			this.m_vLastScale = base.transform.localScale;
			this.m_fStateTime = 0f;
			this.m_eState = this.m_eNextState;
			this.m_eNextState = CStateObjects.EState.STATE_EOL;
		}
		// Hides every state object, then shows only the one for the committed state.
		CStateObjects.EState state = CStateObjects.EState.STATE_DISABLED;
		while (state < CStateObjects.EState.STATE_EOL)
		{
			if (this.m_StateObjects[state] != null)
			{
				CGuiElement component = this.m_StateObjects[state].GetComponent<CGuiElement>();
				if (component != null)
				{
					component.RenderActive = false;
				}
			}
			state++;
		}
		CStateObjects.EState state2 = CStateObjects.EState.STATE_DISABLED;
		while (state2 < CStateObjects.EState.STATE_EOL)
		{
			if (this.m_StateObjects[state2] != null && this.m_eState == state2)
			{
				CGuiElement component2 = this.m_StateObjects[state2].GetComponent<CGuiElement>();
				if (component2 != null)
				{
					component2.RenderActive = true;
				}
			}
			state2++;
		}
		// Overlays are applied after the state objects so they follow the committed state.
		this.HandleSelectedState();
		if (CGuiManager.Instance != null)
		{
			CGuiManager.Instance.SetAnyButtonPressed(this.m_eState);
		}
		// Cleared so hover has to be found again by the next ScreenUpdate or OnMouseOver.
		this.m_bMouseOver = false;
		if (this.m_bLocked)
		{
			this.m_bLocked = Input.GetButton("Fire1");
		}
		base.ScreenPostUpdate(_Parent);
	}

	private void OnMouseOver()
	{
		this.m_bMouseOver = true;
	}

	public bool GetMouseOver()
	{
		return this.m_bMouseOver;
	}

	/// <summary>
	/// Moves the scale from the value captured at the last state change toward the state's target.
	/// The timer grows by ten times the frame delta, so at 0.016 s per frame it reaches 1 after
	/// about seven frames, roughly 0.1 s.
	/// </summary>
	private void UpdateScaling()
	{
		if (this.m_eState >= CStateObjects.EState.STATE_DISABLED && this.m_eState < CStateObjects.EState.STATE_EOL)
		{
			Vector3[] array = (!this.m_bUseDefaultScales) ? this.m_vStateScales : CGuiButton.s_vStateScales;
			Vector3 vector;
			if (!this.m_bSelected)
			{
				vector = array[(int)this.m_eState];
			}
			else
			{
				// Selection overrides the state's own target.
				vector = array[3];
			}
			// The clamp keeps the blend from overshooting the target once the timer passes 1.
			this.m_fStateTime = Mathf.Clamp(this.m_fStateTime, 0f, 1f);
			vector = Vector3.Lerp(this.m_vLastScale, vector, this.m_fStateTime);
			this.m_fStateTime += CUtils.DeltaTime * 10f;
			base.transform.localScale = vector;
		}
	}
}
