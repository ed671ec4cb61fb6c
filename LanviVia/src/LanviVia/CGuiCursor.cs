/*
 * Drives the on-screen cursor GUI and hands per-frame input to a CInputHelper, which moves the
 * cursor sprite, scrolls and zooms the scene camera, and calls back here for click sounds and
 * magnifier animations. OnStart wires the helper to this object and to the cursor image, finds the
 * animators by scene object name and keeps the GUI screen across scene loads. Visibility combines
 * the cursor's own enable and show flags with the loading and autosave flags, and
 * InternalSetVisible applies them only after OnStart has run.
 */
using UnityEngine;
using LanviVia;


namespace LanviVia
{
public class CGuiCursor : CLogicGui
{
    //Input Kapsel
    CInputHelper m_InputHelper = new CInputHelper();
    public CInputHelper InputHelper
    {
        get { return m_InputHelper; }
    }

    // gets called when input helper wants to move the cam
    public void SetSceneCamera(CScrollZoomCameraOrtho cam)
    {
        // Stored here and copied into the helper, which skips scrolling and zooming while it is
        // null.
        m_scrollZoomCam = cam;
        m_InputHelper.m_scrollZoomCam = m_scrollZoomCam;
    }

    //The only way to get the localCamera, whose sole purpose is to calculate the exact cursor position: using Input.MousePos as raw coordinates are not a possible input here
    public Camera m_localcam;
    private MelveLio.CGuiImageSelector m_cursor;         // the cursors gfx
    private CScrollZoomCameraOrtho m_scrollZoomCam;             // Cam we are scrolling

    private bool m_bEnabled = true;
    private bool m_bShow = true;

    private bool m_bDoTriggerSound = false;
    public bool EnableTriggerSound
    {
        set { m_bDoTriggerSound = value; }
    }

    private string m_pSfxClickNothing = "sfx_sc_no_object";
    private string m_pSfxClickHit = "sfx_sc_object_find";

    public int m_iCurCursor = -1;

    private bool m_bLoadingVisible = true;
    private bool m_bAutosaveVis = true;

    private bool m_bLocalStarted = false;
 

    public CGuiCursor()
    {
        GuiScene = "Scn_GuiCursor";
    }


    public CSingleShotAnimator m_LupeKlick;
    public CSingleShotAnimator m_LupeKlickNochting;
    public override void OnStart()
    {
        // Set before the helper starts because the helper calls back into this object for sounds
        // and reads the local camera through it.
        m_InputHelper.m_CursorParent = this;

        m_InputHelper.OnStart();
        base.OnStart();

        //Rufe lokale Cam ab.
        m_localcam = GuiScreens[0].GetComponent<Camera>();
        if (m_localcam == null)
        {
            CDralaviaDebug.Log("No Cam set");
        }

        //Rufe Cursorobjekt ab.
        GameObject cursorObj = GameObject.Find("GUI_Cursor");
        if (cursorObj == null)
        {
            CDralaviaDebug.Log("Cant find GUI_Cursor");
        }
        else
        {
            m_cursor = cursorObj.GetComponent<MelveLio.CGuiImageSelector>();
            if (m_cursor == null)
            {
                CDralaviaDebug.Log("GUI_Cursor has no CGuiImageSelector component");
            }

            // update also the input helper class so it can make some decisions
            m_InputHelper.m_cursor = m_cursor;
        }

        // Helper to keep objects between scenes
        GameObject.DontDestroyOnLoad(GuiScreens[0].gameObject);


        GameObject go = GameObject.Find("Lupe_klick");
        if( go != null )
        {
            m_LupeKlick = go.GetComponent<CSingleShotAnimator>();
        }
        go = GameObject.Find("Lupe_klick_empty");
        if( go != null )
        {
            m_LupeKlickNochting = go.GetComponent<CSingleShotAnimator>();
        }

         // From here on visibility changes take effect; the EnableCursor call below overwrites any
         // earlier enable and show flags, while loading and autosave flags set before start are
         // kept.
         m_bLocalStarted = true;
        EnableCursor(false, false);
        SetCursorImage(0);

        InternalSetVisible();
    }

    public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
    {
        base.OnGuiButtonReleased(_Button, _EventIdentifier);
    }

	public void SetLoadingVisible( bool bVisible )
	{
        // The flag is stored inverted: passing true clears it, which disables and hides the cursor
        // screen until this is called with false.
        m_bLoadingVisible = !bVisible;
		InternalSetVisible();
	}

    public void SetAutosaveVis( bool bVisible )
    {
        m_bAutosaveVis = !bVisible;
        InternalSetVisible();
    }

    private void InternalSetVisible()
    {
        if (m_bLocalStarted == false)
        {
            return;
        }

        // Enabling needs m_bEnabled, drawing needs m_bShow, and both need the loading and autosave
        // flags; EnableCursor(true, false) leaves the screen enabled but not drawn.
        GuiScreens[0].Enabled( m_bLoadingVisible && m_bAutosaveVis && m_bEnabled );
        GuiScreens[0].RenderActive(m_bLoadingVisible && m_bAutosaveVis && m_bShow);
    }

    //Steuerung
    public override void PostUpdate()
    {
        base.PostUpdate();
        // UpdateInput dereferences both the camera and the cursor, so input is skipped until both
        // were found.
        if (m_localcam == null || m_cursor == null)
        {
            return;
        }

        m_InputHelper.UpdateInput();
	}

	public void UseInvertMouseMove(bool bEnabled)
	{
		m_InputHelper.UseInvertMouseMove(bEnabled);
	}

    public void SetCursorImage(int id)
    {
        if ( m_bLocalStarted == false)
        {
            return;
        }

        m_iCurCursor = id;

        if ( m_cursor == null)
        {
            return;
        }

        // The id is only recorded; outside MOVE mode the cursor image is hidden with index -1.
        if (m_InputHelper.Mode != CInputHelper.MODE.MOVE)
        {
            m_cursor.SetImageVisible(-1);
        }
    }

    public void EnableCursor(bool bEnabled, bool bShow)
    {
        CDralaviaDebug.Log("Enable Cursor: "+bEnabled.ToString()+" Show: "+bShow.ToString());

        m_bEnabled = bEnabled;
        m_bShow = bShow;

        // we have to save this also in local class
        m_InputHelper.m_bEnabled = m_bEnabled;
        m_InputHelper.m_bShow = m_bShow;

        InternalSetVisible();
    }

    public void PlayNoHitSound()
    {
        // Sounds play only after EnableTriggerSound was set to true; the flag starts false.
        if (m_pSfxClickNothing == null ||
            m_bDoTriggerSound == false)
        {
            return;
        }
        CAudioManager.Instance.Play(m_pSfxClickNothing, PlayType.Once);
    }

    public void PlayHitSound()
    {
        if (m_pSfxClickHit == null ||
            m_bDoTriggerSound == false)
        {
            return;
        }
        CAudioManager.Instance.Play(m_pSfxClickHit, PlayType.Once);
    }
}
}
