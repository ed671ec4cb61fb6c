using UnityEngine;

namespace LanviVia
{
//hilfsklasse zum abstrahieren der maus und touch eingaben
// translates low level raw touch or mouse input into a more uniformed state machine
// and for filtering certain volatile input signals

// use this instead of direct touch or mouse input anywhere in your code
public class CInputHelper
{
    // allow special applets to decide for touch input
    private static bool ms_UseInputTouchMode = false;
    /// <summary>
    /// The getter always returns true and the setter always stores true, so touch mode is on
    /// whatever is assigned and the mouse branch of UpdateInput is never reached.
    /// </summary>
    public static bool UseInputTouchMode
    {
        get { return true; }
        set { ms_UseInputTouchMode = true; }
    }



    public bool m_bEnabled = true;
    public bool m_bShow = true;

    public MelveLio.CGuiImageSelector m_cursor;			// the cursors gfx
    public CScrollZoomCameraOrtho m_scrollZoomCam;             // Cam we are scrolling
    public CGuiCursor m_CursorParent;                           // Parent Logic to query for additional tasks and attributes

    // touch input specific
    public enum MODE { WAIT, MOVE, ZOOM };
    /// <summary>
    /// WAIT means no finger down, MOVE a single finger that is dragging or may still become a tap,
    /// ZOOM two or more fingers.
    /// </summary>
    private MODE m_eMode = MODE.WAIT;
    public MODE Mode
    {
        get { return m_eMode; }
    }

    /// <summary>
    /// A touch counts as a tap only if it is released before this many seconds have passed since it
    /// began.
    /// </summary>
    private float m_fMaxClickDelay = 0.25f; // if you want to increase the trigger hit radius, increase this delay so clicks get differentiated from taps
    // but as cost of gamefeel (responsivity) in button triggering

    private Vector3 m_vInitialCursorMovePos = Vector3.zero;     // check if we are in the allowed mouse hit radius for clicking
    private Vector3 m_vLastCursorMovePos = Vector3.zero;        // calculate displacement for drag (move) operation
    private Vector2 m_vInitialZoomTouchVec = Vector2.zero;      // check for two finger zoom move operation - this is the initial finger pos
    private float m_fCurClickDelay = 0.0f;                      // internal timer to detect radius related clicks

    private bool m_bUseInvert = false;

    public void UseInvertMouseMove(bool bEnabled)
    {
        if (bEnabled != m_bUseInvert)
        {
            // Dropping back to WAIT makes the next touch begin fresh under the new direction, so a
            // drag that is already running does not flip sign halfway through.
            m_eMode = MODE.WAIT;
            m_bUseInvert = bEnabled;
        }
    }

    public void OnStart()
    {
    }

    /// <summary>
    /// While a finger is down this returns the live position of the first touch. Otherwise it
    /// returns the position stored at the last transition, which UpdateInput still uses to place
    /// the cursor.
    /// </summary>
    public Vector3 GetInputPosition()
    {
        if (IsFirstInputHold())
        {
            return Input.GetTouch(0).position;
        }
        
        return m_vInitialCursorMovePos;
    }
    public bool IsFirstInputEmpty()
    {
        return Input.touchCount == 0;
    }
    public bool IsFirstInputHold()
    {
        return Input.touchCount >= 1;
    }
    private bool IsFirstInputTrig()
    {
        if (Input.touchCount >= 1)
        {
            return (Input.GetTouch(0).phase == TouchPhase.Began);
        }
        return false;
    }
    private bool IsZoomInput()
    {
        if (Input.touchCount >= 2)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// This is not simply the negation of IsZoomInput. Three or more fingers count as neither zoom
    /// input nor "no zoom", so ZOOM mode holds without changing the zoom factor.
    /// </summary>
    private bool IsNoZoom()
    {
        // for absolut finger equity:
        if (Input.touchCount == 2)
        {
            return false;
        }
        return true;
    }
    private Vector2 GetZoomDiff()
    {	// tip from 1 to tip from 2 - calculate vector from finger 1 to 2, to signal zoom ammount greater (when moving fingers apart)
        return CUnityUtils.GetTouchPosNormalized(0) - CUnityUtils.GetTouchPosNormalized(1);
    }
    /// <summary>
    /// Each call returns a fixed step of 0.02 rather than a value proportional to the movement.
    /// Fingers moving apart give -0.02 and fingers moving together give +0.02. A step only fires
    /// once the finger distance has changed by at least 0.02 in normalized units since the last
    /// step, and then the baseline is reset. For example, 0.30 to 0.33 gives one -0.02 step and the
    /// new baseline is 0.33.
    /// </summary>
    private float GetZoomChangeValue()
    {
        Vector2 currentZoomTouchVec = GetZoomDiff();
        float fStart = m_vInitialZoomTouchVec.magnitude;
        float fEnd = currentZoomTouchVec.magnitude;

        //wenn die Margin überschritten ist
        float ftmp = fEnd - fStart;
        if (Mathf.Abs(ftmp) >= 0.02)
        {
            if (m_scrollZoomCam != null) // this is mandatory for the cam to move
            {
                // The baseline only moves when a step is returned, so slow movements below the
                // margin still add up until they cross it.
                m_vInitialZoomTouchVec = currentZoomTouchVec;

                if (fEnd > fStart)
                {
                    return -0.02f;
                }
                else
                {
                    return 0.02f;
                }
            }
        }
        return 0.0f;
    }

    private void UpdateClickMode()
    {
        switch (m_eMode)
        {
            case MODE.WAIT:
                {
                    if (IsZoomInput())
                    {
                        //Zoom berechnen
                        m_vInitialZoomTouchVec = GetZoomDiff();

                        m_vInitialCursorMovePos = GetInputPosition();

                        m_eMode = MODE.ZOOM;
                    }
                    else if (IsFirstInputTrig())
                    {
                        m_vInitialCursorMovePos = GetInputPosition();
                        m_vLastCursorMovePos = m_vInitialCursorMovePos;

                        // HighestPriority at float.MinValue means no GUI button is under the
                        // finger. Only in that case does the tap window open. Over a button the
                        // delay is 0, so lifting the finger releases the button and does not hit
                        // the scene.
                        if (CGuiButton.HighestPriority <= float.MinValue)
                        {
                            m_fCurClickDelay = m_fMaxClickDelay;
                        }
                        else
                        {
                            // delay is 0 when a button is being hit - that is to signal the click which is required to release a button
                            m_fCurClickDelay = 0.0f;
                        }

                        //Move-Eingabe MODE wird aktiv;
                        m_eMode = MODE.MOVE;
                    }
                }
                break;
            case MODE.MOVE:
                {
                    m_fCurClickDelay -= Time.deltaTime;
                    // Once the window has run out, or a button takes priority mid-touch, the delay
                    // sticks at 0. Lifting the finger after that is treated as the end of a drag,
                    // not a tap.
                    if (m_fCurClickDelay <= 0 || CGuiButton.HighestPriority > float.MinValue)
                    {
                        m_fCurClickDelay = 0.0f;
                    }

                    if (IsZoomInput())
                    {
                        // Starting a zoom from MOVE re-bases the finger distance here, so the
                        // first ZOOM frame does not jump.
                        m_vInitialZoomTouchVec = (CUnityUtils.GetTouchPosNormalized(0) - CUnityUtils.GetTouchPosNormalized(1));

                        m_vInitialCursorMovePos = GetInputPosition();
                        m_eMode = MODE.ZOOM;
                    }
                    else
                    {
                        if (IsFirstInputEmpty())
                        {
                            //Touch ist beendet

                            // when it is just a touch - initiate the hit
                            if (m_fCurClickDelay > 0 &&
                                CGuiButton.HighestPriority <= float.MinValue)
                            {
                                TraceClick();
                            }
                            m_vInitialCursorMovePos = Input.mousePosition;

                            if (m_cursor != null)
                            {
                                // disable cursor until next motion
                                m_cursor.SetImageVisible(-1);
                            }

                            m_eMode = MODE.WAIT;
                        }
                        else
                        {
                            if (m_bEnabled && m_bShow && m_scrollZoomCam != null)
                            {
                                // calc vector from last move to new:
                                Vector3 res = GetInputPosition() - m_vLastCursorMovePos;
                                m_vLastCursorMovePos = GetInputPosition();
                                Vector2 vSummanden = new Vector2(res.x, res.y);

                                // multiply to result
                                float fInputScale = -1;
                                if (m_bUseInvert)
                                {
                                    fInputScale = 1.25f;
                                }

                                // A delta of pixels over screen size times 2 is a move in the
                                // -1..1 range. For example, a 96 px drag on a 960 px wide screen
                                // gives -0.2 with the default scale. The y sign is flipped again
                                // when passed to the camera.
                                vSummanden.x = (fInputScale * 2f * vSummanden.x) / Screen.width;
                                vSummanden.y = (fInputScale * 2f * vSummanden.y) / Screen.height;

                                if (m_scrollZoomCam != null)
                                {
                                    m_scrollZoomCam.IncreaseScrollFactor(new Vector2(vSummanden.x, -vSummanden.y));
                                }
                            }
                        }
                    }
                }
                break;
            case MODE.ZOOM:
                {
                    if (IsNoZoom())
                    {
                        if (IsFirstInputHold())
                        {
                            m_vInitialCursorMovePos = GetInputPosition();
                            m_vLastCursorMovePos = m_vInitialCursorMovePos;

                            // Going from zoom back to one finger never produces a tap, because the
                            // delay is set to 0.
                            m_fCurClickDelay = 0.0f;

                            m_eMode = MODE.MOVE;
                        }
                        else
                        {
                            m_eMode = MODE.WAIT;
                        }
                    }
                    else
                    {
                        if (m_scrollZoomCam != null)
                        {
                            // calc factor for custom min max (of the scroll restriction)
                            float fZoomDiff =  GetZoomChangeValue();
                            if (fZoomDiff != 0)
                            {
                                m_scrollZoomCam.IncreaseZoomFactor(fZoomDiff);
                            }
                        }
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Runs only after a finger lift, so any trigger hit is tested at the stored position.
    /// </summary>
    private void TraceClick()
    {
        // check for hit or notHit interactions of a valid click
        if (CGuiButton.HighestPriority <= float.MinValue)
        {
            // If the finger ended more than 10 px from where it started (squared distance 100),
            // the touch counts as a drag and nothing is hit.
            if ((Input.mousePosition - m_vInitialCursorMovePos).sqrMagnitude > 100f)
            {
                return; // radius was missed - this is a move action - do nothing
            }

            // check fo trigger hit:
            if (CTriggerManager.Instance != null)
            {
                // kick of trigger detection
                CSceneTrigger currentTrigger = null;
                if (CTriggerManager.Instance != null)
                {
                    currentTrigger = CTriggerManager.Instance.GetCurrentTrigger(GetInputPosition());
                    if (currentTrigger == null)
                    {
                        m_CursorParent.PlayNoHitSound();
                        return;
                    }
                    else
                    {
                       // inform system and notify if trigger is load or fake trigger:
				        if( !currentTrigger.NotifySystemHit () )
				        {
					        // this trigger isnt a real one - just a fake trigger just to imitate some backgrounds
                            if (!currentTrigger.AutoDisable) // auto disable has gone for details and has no audible hit
                            {
                                m_CursorParent.PlayNoHitSound();
                            }
                            else
                            {
                                m_CursorParent.PlayHitSound();
                            }
				        }		
                    }
                }
            }
        }
    }

    public void UpdateInput()
	{
        // The cursor graphic follows the input every frame, even while paused. Only x and y are
        // copied, so the cursor keeps its own depth.
        Vector3 vWorldPos = m_CursorParent.m_localcam.ScreenToWorldPoint(GetInputPosition());
        
        // m_cursor must be set before this runs. CGuiCursor.PostUpdate skips the call while it is
        // null.
        Vector3 last_cursor_pos = m_cursor.transform.position;
        last_cursor_pos.x = vWorldPos.x;
        last_cursor_pos.y = vWorldPos.y;
        m_cursor.transform.position = last_cursor_pos;

        // While paused, input stops here, so no state machine update, scroll or zoom takes place.
        if (CGuiHUDPause.IsPaused)
        { // no input handling while paused
            return;
        }
  
        if (UseInputTouchMode)
        {
            UpdateClickMode();
            return;
        }
        
        if (CGuiButton.HighestPriority <= float.MinValue)
        {
		    
            if (CTriggerManager.Instance!=null)
		    {
                tk2dSprite spriteComponent = m_cursor.GetComponentInChildren<tk2dSprite>();
                // kick of trigger detection
                CSceneTrigger currentTrigger = null;
                currentTrigger = CTriggerManager.Instance.GetCurrentTrigger(GetInputPosition());
                if (currentTrigger == null)
                {
                    if (spriteComponent != null)
                    {
                        spriteComponent.scale = new Vector3(1, 1, 1);
                    }
                    if (Input.GetMouseButtonDown(0))
                    {
                        m_CursorParent.PlayNoHitSound();
                        if (m_CursorParent.m_iCurCursor == 1 && m_CursorParent.m_LupeKlickNochting != null)
                        {
                            m_CursorParent.m_LupeKlickNochting.Play();
                        }
                    }
                }
                else
                {
                    if (spriteComponent != null)
                    {
                        spriteComponent.scale = new Vector3(1.5f, 1.5f, 1.5f);
                    }

                    if (Input.GetMouseButtonDown(0))
                    {
                        if (!currentTrigger.NotifySystemHit())
                        {
                            if (!currentTrigger.AutoDisable) // auto disable has gone for details and has no audible hit
                            {
                                m_CursorParent.PlayNoHitSound();

                            }
                            else
                            {
                                m_CursorParent.PlayHitSound();
                            }
                            if (m_CursorParent.m_iCurCursor == 1 && m_CursorParent.m_LupeKlickNochting != null)
                            {
                                m_CursorParent.m_LupeKlickNochting.Play();
                            }
                        }
                        else if (currentTrigger.LinkedQuestTask != null)
                        {
                            if (m_CursorParent.m_iCurCursor == 1 && m_CursorParent.m_LupeKlick != null)
                            {
                                m_CursorParent.m_LupeKlick.Play();
                            }
                        }
                    }

                }
            }

        }
        else
        {
            tk2dSprite spriteComponent = m_cursor.GetComponentInChildren<tk2dSprite>();
            if (spriteComponent != null)
            {
                spriteComponent.scale = new Vector3(1, 1, 1);
            }            
        }

        //Berechnungen und Input für Move-Tasks
        if (m_bEnabled && m_bShow)
        {
            if (m_scrollZoomCam != null)
            {
                // Screen pixels are mapped to the -1..1 range: the left edge gives -1, the centre
                // 0 and the right edge 1.
                Vector2 vInputToNormalized = new Vector2(GetInputPosition().x, GetInputPosition().y);
                vInputToNormalized.x = -1 + 2 * (vInputToNormalized).x / Screen.width;
                vInputToNormalized.y = -1 + 2 * (vInputToNormalized).y / Screen.height;

                m_scrollZoomCam.SetScrollFactor(new Vector2(vInputToNormalized.x, -vInputToNormalized.y));

                float fZoomDiff = GetZoomChangeValue();
                if (fZoomDiff != 0)
                {
                    m_scrollZoomCam.IncreaseZoomFactor(fZoomDiff);
                }
            }
        }
	}
}
}
