/*
 * Turns Unity input into flags and values that a singleton refreshes once per manager update:
 * pinch zoom from two touches, drag scrolling from one touch, Fire1 click down, held and up, the
 * back key, accelerometer tilt and typed text. OnAddManager resets the state and publishes
 * s_Instance, and OnRemoveManager clears it. Zoom and scrolling block each other and are not
 * evaluated while a GUI button is hovered or pressed. With ExclusiveClickOrScrolling set, clicks
 * are suppressed during an active gesture unless ForceClick is on. Other code reads the results
 * through properties after the update.
 */
using UnityEngine;

public class CInputManager : CDralaviaManagerBase
{
    /// <summary>
    /// Null until OnAddManager runs and again after OnRemoveManager, so static callers must handle
    /// null.
    /// </summary>
    private static CInputManager s_Instance;

    /// <summary>
    /// These three flags are rewritten on every update from Fire1, gated by the exclusivity rule in
    /// OnUpdateManager.
    /// </summary>
    private bool m_bInputClickDown = false;
    private bool m_bInputClick = false;
    private bool m_bInputClickUp = false;

    /// <summary>
    /// Translucent tint (alpha 0.4) applied to the scroll element while no scroll is active.
    /// </summary>
    private Color m_cScrollGuiTransparentColor = new Color(1.0f, 1.0f, 1.0f, 0.4f);

    /// <summary>
    /// Set in OnAddManager to 72 / Screen.dpi when the dpi is known; 144 dpi gives 0.5, and an
    /// unknown dpi leaves 1.
    /// </summary>
    private float m_fDpiFactor = 1.0f;

    /// Gets the instance of this singleton object.
    public static CInputManager Instance { get { return s_Instance; } }

    private bool m_bForceClick = false;
    /// <summary>
    /// Captured from the Escape key on every update; IsBackKeyReleased consumes it.
    /// </summary>
    private bool m_bBackPressed = false;
    private bool m_bExclusiveClickOrScrolling = false;

    /// <summary>
    /// Static, so one touch keyboard is shared; it is set by StartTextFieldModification.
    /// </summary>
    private static TouchScreenKeyboard s_Keyboard = null;

    public bool KeyboardDone
    {
        get
        {
            if (s_Keyboard != null && s_Keyboard.done)
            {
                return true;
            }
            return false;
        }
    }

	#region zoom
	//----------------------------------------------------------------------------------
    private bool m_bEnableZoom = false;
    /// <summary>
    /// Turning zoom off clears the active flag at once instead of waiting for the next update.
    /// </summary>
    public bool EnableZoom { get { return m_bEnableZoom; } set { m_bEnableZoom = value; if (!m_bEnableZoom) { bActivatedZoom = false; } } }
    
    private float m_currentZoom = 0;

    private Vector2 prevTouchVec = Vector2.zero;
    /// <summary>
    /// Vectors between the two touches, in normalized GUI screen units, for the current and the
    /// previous frame.
    /// </summary>
    private Vector2 currentTouchVec = Vector2.zero;
    private bool bActivatedZoom = false;
    /// <summary>
    /// A value of zero means no focus point yet; Zoom fills it once per pinch and resets it when
    /// the pinch ends.
    /// </summary>
    private Vector2 m_zoomPoint = Vector2.zero;
    #endregion // zoom

    #region scrolling
	//----------------------------------------------------------------------------------
    private bool m_bEnableScrolling = false;
    /// <summary>
    /// Turning scrolling off clears the active flag at once.
    /// </summary>
    public bool EnableScrolling { get { return m_bEnableScrolling; } set { m_bEnableScrolling = value; if (!m_bEnableScrolling) { bActivatedScrolling = false; } } }

    public bool bActivatedScrolling = false;
    public bool m_bBeginScrolling = false;

    private Vector2 m_deltaPosition = Vector2.zero;

    /// <summary>
    /// True only after a press started inside the scroll area; drag deltas are computed only while
    /// it is set.
    /// </summary>
    private bool m_bPreMousePosition = false;
    private Vector2 preMousePosition = Vector2.zero;
    private Vector2 currentMousePosition = Vector2.zero;

    /// <summary>
    /// Optional area that must contain the press for scrolling to begin; when it is null, any press
    /// qualifies.
    /// </summary>
    private CGuiElement m_ScrollGuiElement = null;

    public bool ExclusiveClickOrScrolling { get { return m_bExclusiveClickOrScrolling; } set { m_bExclusiveClickOrScrolling = value; } }

    public bool ForceClick { get { return m_bForceClick; } set { m_bForceClick = value; } }
    public CGuiElement ScrollGuiElement { get { return m_ScrollGuiElement; } set { m_ScrollGuiElement = value; } }
    #endregion // scrolling

    #region parallax effect
	//----------------------------------------------------------------------------------
    public bool bActivatedAcceleration = false;
    private Vector2 m_deltaAcceleration = Vector2.zero;
    #endregion // parallax effect

    #region mouse/touch input
	//----------------------------------------------------------------------------------
    public bool InputClickDown { get { return m_bInputClickDown; } }
    public bool InputClick { get { return m_bInputClick; } }
    public bool InputClickUp { get { return m_bInputClickUp; } }
    public Vector3 InputClickPosition { get { return Input.mousePosition; } }

    /// <summary>
    /// Returns true once for a release recorded in the last update and clears that flag; otherwise
    /// it asks Unity about this frame. It returns false when no instance exists.
    /// </summary>
    public static bool IsBackKeyReleased()
    {
        if(s_Instance != null)
        {
            if (s_Instance.m_bBackPressed)
            {
                s_Instance.m_bBackPressed = false;
                return true;
            }
            else
            {
                return Input.GetKeyUp(KeyCode.Escape);
            }
        }
        return false;
    }
    #endregion // mouse/touch input

	#region zoom
	//----------------------------------------------------------------------------------
	
    public bool ActivatedZoom { get { return bActivatedZoom; } }
    public float CurrentZoom { get { return m_currentZoom; } }
    public Vector2 ZoomPoint { get { return m_zoomPoint; } }
    
    #endregion // zoom

    #region scrolling
	//----------------------------------------------------------------------------------
    public bool ActivatedScrolling { get { return bActivatedScrolling; } }
    public Vector2 CurrentScrollDeltaPosition { get { return m_deltaPosition; } }
    #endregion // scrolling

    #region parallax effect
	//----------------------------------------------------------------------------------
    public bool ActivatedParallaxEffect { get { return bActivatedAcceleration; } }
    public Vector2 CurrentAcceleration { get { return m_deltaAcceleration; } }
    
    #endregion // parallax effect

    #region keyboard input
	//----------------------------------------------------------------------------------
    private string m_sKeyBoardText = "";

    public string KeyboardText
    {
        get
        {
            if (s_Keyboard != null)
            {
                m_sKeyBoardText = s_Keyboard.text;
            }
            return m_sKeyBoardText;
        }
        set
        {
            if (s_Keyboard != null)
            {
                s_Keyboard.text = value;
            }
            m_sKeyBoardText = value;
        }
    }

    #endregion // keyboard input

    #region init&update
	//----------------------------------------------------------------------------------

    protected override void OnAddManager()
    {
        // Clears all gesture and text state so that a re-added manager does not inherit stale
        // values.
        m_currentZoom = 0;
        prevTouchVec = Vector2.zero;
        currentTouchVec = Vector2.zero;
        bActivatedZoom = false;

        bActivatedScrolling = false;
        m_deltaPosition = Vector2.zero;
        preMousePosition = Vector2.zero;
        currentMousePosition = Vector2.zero;

        m_sKeyBoardText = "";

        //calculation faktor for screen with different dpi ... tweaking the behaviour dependent on the display
        if (Screen.dpi > 0)
        {
            // Screen.dpi reports 0 when unknown, so the factor is computed only for a positive
            // value.
            m_fDpiFactor = (72.0f / Screen.dpi);
            CDralaviaDebug.Log("Dpi (standard 72): " + Screen.dpi + " Faktor:" + m_fDpiFactor, CDralaviaLogType.INPUT);
        }
        else
        {
            CDralaviaDebug.Log("Dpi: " + Screen.dpi, CDralaviaLogType.INPUT);
        }

        s_Instance = this;
    }

    protected override void OnRemoveManager()
    {
        s_Instance = null;
    }

    protected override void OnUpdateManager(float aTimeElapsed)
    {
        // While a button is hovered or pressed, zoom and scrolling are skipped and their flags
        // keep last frame's values.
        if (CGuiManager.Instance == null || (CGuiManager.Instance != null && (!CGuiManager.Instance.IsAnyButtonOver() && !CGuiManager.Instance.IsAnyButtonPressed())))
        {
            
			#region zoom
			//--------------------------------------------------------------------------
            if (m_bEnableZoom)
            {
                // Zoom runs before Scrolling, so this test sees the scroll state from the previous
                // update.
                if (!bActivatedScrolling)
                {
                    Zoom();
                }
            }
            else
            {
                bActivatedZoom = false;
            }
			#endregion // zoom
            
            
			#region scrolling
			//--------------------------------------------------------------------------
            if (m_bEnableScrolling && m_bForceClick == false)
            {
                if (!bActivatedZoom)
                {
                    Scrolling();
                }
            }
            else
            {
                bActivatedScrolling = false;
            }
			#endregion // scrolling
        }

		#region Mouse and Touch Input
		//--------------------------------------------------------------------------
        //if ScrollGuiElement is set .. exclusive mode or klickable area (for scrolling) ... this could be only the scroll area
        bool _processInputClick = !ExclusiveClickOrScrolling || (m_bForceClick || (!bActivatedZoom && !bActivatedScrolling));

        // Single click control
        if (_processInputClick && Input.GetButtonDown("Fire1"))
        {
            m_bInputClickDown = true;
        }
        else
        {
            m_bInputClickDown = false;
        }
        if (_processInputClick && Input.GetButton("Fire1"))
        {
            m_bInputClick = true;
        }
        else
        {
            m_bInputClick = false;
        }
        if (_processInputClick && Input.GetButtonUp("Fire1"))
        {
            m_bInputClickUp = true;
        }
        else
        {
            m_bInputClickUp = false;
        }

        // Overwritten on every update, so an unconsumed release lasts only until the next update.
        m_bBackPressed = Input.GetKeyUp(KeyCode.Escape);
		#endregion //Mouse and Touch Input
        // Tilt and typed text are processed even while GUI buttons block gestures.
        Acceleration();
        TextInput();
    }

    #region get input positions
	public Vector2 GetInputPosition()
    {
        Vector2 pos = Vector2.zero;
        // Maps the pointer to coordinates around the screen centre, each in -0.5 to 0.5: (960,540)
        // on a 1920x1080 screen gives (0,0), and the bottom-left corner gives (-0.5,-0.5).
        pos.x = (Input.mousePosition.x / Screen.width) - 0.5f;
        pos.y = (Input.mousePosition.y / Screen.height) - 0.5f;
        return pos;
    }
    #endregion // get input positions

    #endregion // init&update

    #region IosInputControl
    //ZOOM Control
    #region ZOOM
	//----------------------------------------------------------------------------------
    private void Zoom()
    {
        // A pinch needs exactly two touches; any other count ends it.
        if (Input.touchCount == 2)
        {
            bActivatedZoom = true;
            //get vectors(pos1 - pos2, or  pos(t2) - pos(t1)) ... for current position and previous position
            currentTouchVec = CUnityUtils.GetTouchPosNormalizedToGuiScreen(0) - CUnityUtils.GetTouchPosNormalizedToGuiScreen(1);
            // Reconstructs the previous frame's positions by subtracting each touch's delta from
            // its current position.
            prevTouchVec = (CUnityUtils.GetTouchPosNormalizedToGuiScreen(0) - CUnityUtils.GetTouchDeltaNormalizedToGuiScreen(0)) - (CUnityUtils.GetTouchPosNormalizedToGuiScreen(1) - CUnityUtils.GetTouchDeltaNormalizedToGuiScreen(1));

            //calc zoom factor based on length of these vectors
            m_currentZoom = (currentTouchVec.magnitude - prevTouchVec.magnitude) * 0.5f;
            if (!Mathf.Approximately(m_currentZoom, 0))
            {
                bActivatedZoom = true;

                // The focus is captured once, on the first frame with real movement, and then held
                // for the whole pinch.
                if (m_zoomPoint == Vector2.zero)
                {
                    m_zoomPoint = CUnityUtils.GetInputPosInWorldspace(CalcFocusTouchZoomPoint(Input.GetTouch(0).position, Input.GetTouch(1).position));
                }
            }
        }
        else
        {
            m_currentZoom = 0;
            m_zoomPoint = Vector2.zero;
            bActivatedZoom = false;
        }
    }

    /// <summary>
    /// Calcs the focus point of two touches.
    /// </summary>
    /// <param name="_touch1"></param>
    /// <param name="_touch2"></param>
    /// <returns></returns>
    private Vector2 CalcFocusTouchZoomPoint(Vector2 _touch1, Vector2 _touch2 )
    {
        Vector2 vecDelta = _touch2 - _touch1;
        // This equals the midpoint of the two touches: (100,100) and (300,200) give (200,150).
        // Identical touches give a zero delta, so the result is _touch1.
        return _touch1 + (vecDelta.magnitude * 0.5f * vecDelta.normalized);
    }
    #endregion // ZOOM

    //Scrolling Control
    #region scrolling

    /// <summary>
    /// 	Control input for scrolling
    /// 	this function will determine, if the scrolling is used or not
    /// </summary>
    private void Scrolling()
    {
        //early exit
        if (m_bEnableScrolling == false) { return; }

        // Scrolling requires exactly one touch; any other count returns before the drag state
        // below is updated.
        if (Input.touchCount == 1)
        {
            bActivatedScrolling = true;
        }
        else
        {
            bActivatedScrolling = false;

            //exit early
            return;
        }

        if (Input.GetButtonDown("Fire1"))
        {
            //in the mouse area, or a specified screen area (if SetScrollGuiElement is called, then on screen action is checked
            if (m_ScrollGuiElement == null || CheckScrollAreaContainedInputPosition())
            {
                // Normalized positions are multiplied by 768 into fixed units, so the drag speed
                // does not depend on the screen's pixel size.
                preMousePosition = CUnityUtils.GetMousePosNormalized() * 768f;
                m_bPreMousePosition = true;
                bActivatedScrolling = true;
            }
        }

        //gather mouse position and create the relational speed value for scrolling
        if (m_bPreMousePosition && Input.GetButton("Fire1"))
        {
            currentMousePosition = CUnityUtils.GetMousePosNormalized() * 768f;
            // The frame delta is multiplied by 30 and then by 0.02 below, a net factor of 0.6: a
            // move of 10 units gives 6.
            m_deltaPosition = (currentMousePosition - preMousePosition) * 30;
            preMousePosition = currentMousePosition;
        }
        else
        {
            // A release, or a press outside the area, resets the drag so the next press starts
            // from a fresh origin.
            bActivatedScrolling = false;

            preMousePosition = Vector2.zero;
            m_bPreMousePosition = false;
            currentMousePosition = Vector2.zero;
            m_deltaPosition = Vector2.zero;
        }

        //the calculation of the delta position value will deliver some faktor for correct velocity
        //in this case 30, so the value is scaled back down here
        m_deltaPosition *= 0.02f;

        //if gui/button scroll area is defined
        if (m_ScrollGuiElement != null)
        {
            //gui scrollelement is active (the element is 'clickable')
            if (bActivatedScrolling)
            {
                // The scroll element is opaque while scrolling and tinted translucent otherwise,
                // and it is updated on every call.
                CUnityUtils.SetGameObjectSpritesColor(m_ScrollGuiElement.gameObject, Color.white);
            }
            else
            {
                CUnityUtils.SetGameObjectSpritesColor(m_ScrollGuiElement.gameObject, m_cScrollGuiTransparentColor);
            }
        }
    }

    public void SetScrollAreaVisible(bool _visible)
    {
        if (m_ScrollGuiElement != null)
        {
            // RenderActive is assigned only when the value differs.
            if (m_ScrollGuiElement.RenderActive != _visible)
            {
                m_ScrollGuiElement.RenderActive = _visible;
            }
        }
    }

    /// <summary>
    /// Checks the scroll area contained input position.
    /// </summary>
    /// <returns></returns>
    private bool CheckScrollAreaContainedInputPosition()
    {
        return CheckScrollAreaContainedInputPosition(GetInputPosition());
    }

    /// <summary>
    /// Checks the scroll area contained input position.
    /// </summary>
    /// <param name="_inputPosition">The _input position.</param>
    /// <returns></returns>
    private bool CheckScrollAreaContainedInputPosition(Vector2 _inputPosition)
    {
        if (m_ScrollGuiElement != null)
        {
            // The hit test uses the raw pixel mouse position against the element and its children.
            if (m_ScrollGuiElement.HitTestSelfAndChilds(Input.mousePosition))
            { 
                return true;
            }
        }
        else
        {
            // With no scroll element set, the whole screen counts as the scroll area.
            return true;
        }
        return false;
    }

    #endregion // scrolling



    #region Acceleration
    private void Acceleration()
    {
        if (Input.acceleration.x != 0 || Input.acceleration.y != 0)
        {
            Vector2 deltaAccelerationTemp = Vector2.zero;

            // Only y tilt beyond a dead zone of 0.1 counts, and it is mapped negated onto x: y =
            // -0.3 gives x = 0.3 times the global factor.
            if ((Input.acceleration.y > 0.1f || Input.acceleration.y < -0.1f))
            {
                deltaAccelerationTemp.x = -Input.acceleration.y;
            }
            if (deltaAccelerationTemp.x != 0 || deltaAccelerationTemp.y != 0)
            {
                m_deltaAcceleration = deltaAccelerationTemp * CGameGlobals.InputAccelerationScrollCalcFaktor;
                bActivatedAcceleration = true;
            }
            else
            {
                m_deltaAcceleration = Vector2.zero;
                bActivatedAcceleration = false;
            }
        }
        else
        {
            m_deltaAcceleration = Vector2.zero;
            bActivatedAcceleration = false;
        }
    }

    #endregion // Acceleration

    //Keybord Input
    #region Keyboard Input
    private void TextInput()
    {
        char _char;
        // inputString holds the characters typed since the last frame. Backspace removes the last
        // character, newline and carriage return are dropped, and every other character is
        // appended. The KeyboardText getter overwrites this text whenever a touch keyboard is
        // open.
        string keys = Input.inputString;
        foreach (char k in keys)
        {
            _char = k;
            if ((_char == "\b"[0]))
            {
                if ((m_sKeyBoardText.Length != 0))
                {
                    m_sKeyBoardText = m_sKeyBoardText.Substring(0, m_sKeyBoardText.Length - 1);
                }
                continue;
            }
            if (((_char == "\n"[0])
                        || (_char == "\r"[0])))
            {
                continue;
            }
            m_sKeyBoardText = (m_sKeyBoardText + _char.ToString());
        }
    }

    public void CloseKeyboard()
    {
        if (s_Keyboard != null)
        {
            // Hides the keyboard but keeps the reference, so ChangeTextFieldModification can
            // reactivate it.
            s_Keyboard.active = false;
        }
    }

    /// <summary>
    /// starts the device keyboard (touchscreenkeyboard) with the name/phone pad layout
    /// </summary>
    /// <param name="_text"></param>
    public void StartTextFieldModification(string _text)
    {
        // Each call opens a new keyboard, replaces the shared reference and resets the local text
        // to the given value.
        s_Keyboard = TouchScreenKeyboard.Open(_text, TouchScreenKeyboardType.NamePhonePad);
        m_sKeyBoardText = _text;
    }

    public void StartTextFieldModification(string _text, TouchScreenKeyboardType _Type, bool _Secure, bool _AutoCorrection)
    {
        // Set up the keyboard to secure input
        s_Keyboard = TouchScreenKeyboard.Open(_text, _Type, _AutoCorrection, false, _Secure);
        m_sKeyBoardText = _text;
    }

    /// <summary>
    /// Pushes new text into an open keyboard and shows it again if hidden; the local copy is
    /// updated either way.
    /// </summary>
    public void ChangeTextFieldModification(string _text)
    {
        if (s_Keyboard != null)
        {
            s_Keyboard.text = _text;
            if (s_Keyboard.active == false)
            {
                s_Keyboard.active = true;
            }
        }
        m_sKeyBoardText = _text;
    }

    #endregion // Keyboard Input

    #endregion // IosInputControl

    #region Click/HitTest functions
    /// <summary>
    /// Checks the game object clicked.
    /// </summary>
    /// <param name="_object">The _object.</param>
    /// <returns></returns>
    public bool CheckGameObjectClicked(GameObject _object)
    {
        return CheckGameObjectClicked(_object, Camera.main);
    }

    /// <summary>
    /// Checks the game object clicked.
    /// </summary>
    /// <param name="_object">The _object.</param>
    /// <param name="_camera">The _camera.</param>
    /// <returns></returns>
    public bool CheckGameObjectClicked(GameObject _object, Camera _camera)
    {
        // Handle input for touch screens
        for (int i = 0, count = Input.touchCount; i < count; ++i)
        {
            Touch t = Input.GetTouch(i);
            bool bHit = CUnityUtils.HitTest(_object.transform, t.position, _camera);

            if( bHit == false )
            {
                Collider[] colliderList = _object.GetComponentsInChildren<Collider>();
                for( int j = 0; j < colliderList.Length; ++j )
                {
                    if( CUnityUtils.HitTest(colliderList[j].transform, t.position, _camera) )
                    {
                        bHit = true;
                    }
                }
            }

            // Only a touch that began this frame with a tap count of 1 counts; held touches,
            // double taps and mouse-only input return false.
            if ((bHit) &&
                t.phase == TouchPhase.Began &&
                t.tapCount == 1)
            {
                return true;
            }
        }
        return false;
    }
    #endregion
}
