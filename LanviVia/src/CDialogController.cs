/*
 * Runs one scene dialog at a time as a state machine that advances once per frame. StartDialog
 * clears any previous dialog and, if needed, asks the location manager to switch location. Update
 * then walks the dialog's texts one by one: it shows the step's characters, items and camera,
 * waits for the location camera to stop animating, shows the text, waits for its delay, then waits
 * for a left click to hide it and advance. A static instance, set in Start, backs the static
 * IsDialogRunning queries. OnLocationChanged releases a dialog that is waiting for its location.
 */
using UnityEngine;

using LanviVia;

public class CDialogController : MonoBehaviour
{
	public enum EDIALOGSTATE
	{
		NOTHING = -1,
		START_TEXT_DELAYED, // Goto location
		START_NEXT_TEXT,
		WAITFORCAM,
		WAITDLGSHOW,
		WAITDELAY,
		WAITINPUT,
		WAITDLGHIDE,
	} ;
	
	/// <summary>
	/// Set in Start, so both static queries return false until a controller has started; a
	/// later-started controller replaces the earlier one.
	/// </summary>
	private static CDialogController s_dlgControllInstance ;
	
	private CSceneDialog m_RunningDialog = null ;
	/// <summary>
	/// Index of the text being shown; -1 means no text yet, so the first START_NEXT_TEXT pass hides
	/// everything before advancing to index 0.
	/// </summary>
	private int m_iDialogStepId = -1 ;
	private EDIALOGSTATE m_eDialogState = EDIALOGSTATE.NOTHING ;
	
	/// <summary>
	/// Copied from the private fields at the top of every Update, before the state machine runs, so
	/// they can trail the real values by one frame.
	/// </summary>
	public int m_iDisplayStepId = -1 ;
	public EDIALOGSTATE m_iDisplayDlgState = EDIALOGSTATE.NOTHING ;
	public static CDialogController Instance
	{
		get 
		{ 
			return s_dlgControllInstance ; 
		}
	}
	public static bool IsDialogRunning()
	{
		if( s_dlgControllInstance == null )
		{
			return false ;
		}
		return s_dlgControllInstance.m_RunningDialog != null ;
	}
	/// <summary>
	/// Gives true only when the given dialog is the running one; a null argument yields false
	/// through the earlier null check.
	/// </summary>
	public static bool IsDialogRunning( CSceneDialog _dlg )
	{
		if( s_dlgControllInstance == null )
		{
			return false ;
		}
		if( s_dlgControllInstance.m_RunningDialog == null )
		{
			return false ;
		}
		return s_dlgControllInstance.m_RunningDialog == _dlg ;
	}
	
	public void Start () 
	{
		s_dlgControllInstance = this ;
	}
	private void ChangeDialogState( EDIALOGSTATE _newState )
	{
		m_eDialogState = _newState ;
	}
	
	/// <summary>
	/// Clears the speech audio category as well as the dialog, so voice lines do not outlive a
	/// stopped dialog.
	/// </summary>
	public void StopDialog()
	{
		if( CAudioManager.Instance != null )
		{
			CAudioManager.Instance.StopAndClearCategory( AudioCategory.Speech ) ;
		}
		m_RunningDialog = null ;
		m_iDialogStepId = -1 ;
		ChangeDialogState( EDIALOGSTATE.NOTHING ) ;
	}
	
	/// <summary>
	/// Stops any running dialog first, so a null argument simply leaves the controller idle. A
	/// dialog with no texts is stopped straight away. If the dialog's location is not current, it
	/// parks in START_TEXT_DELAYED until OnLocationChanged confirms the switch.
	/// </summary>
	public void StartDialog( CSceneDialog _dialog )
	{
		StopDialog() ;
		if( _dialog == null )
		{
			return ;
		}
		m_RunningDialog = _dialog ;
		if( m_RunningDialog.NumTexts > 0 )
		{
			if( !CLocationManager.Instance.IsCurLocation( m_RunningDialog.Location ) )
			{
				ChangeDialogState( EDIALOGSTATE.START_TEXT_DELAYED ) ;
				CLocationManager.Instance.HandleLocationSwitch( m_RunningDialog.Location ) ;
			}
			else 
			{
				ChangeDialogState( EDIALOGSTATE.START_NEXT_TEXT ) ;
			}
		}
		else
		{
			StopDialog() ;
		}
	}
	
	public string DialogDescription
	{
		get
		{
			if( m_RunningDialog == null )
			{
				return "-" ;
			}
			int iUId = m_RunningDialog.uid ;
			// The step is shown 1-based, so uid 12 at step index 2 gives "12:3", and before the
			// first text (index -1) it gives "12:0".
			return iUId.ToString () + ":" + ( m_iDisplayStepId + 1 ).ToString () ;
		}
	}
	public void Update()
	{
		m_iDisplayStepId = m_iDialogStepId ;
		m_iDisplayDlgState = m_eDialogState ;	
		if( m_RunningDialog == null )
		{
			return ;
		}
		switch( m_eDialogState )
		{
			case EDIALOGSTATE.START_TEXT_DELAYED:
				// Parked here until OnLocationChanged moves the dialog on.
				break ;
			case EDIALOGSTATE.START_NEXT_TEXT:
				// With 3 texts, once index 2 has been shown the check 2 >= 2 ends the dialog on
				// the next pass.
				if( m_RunningDialog.NumTexts == 0 || m_iDialogStepId >= m_RunningDialog.NumTexts - 1 )
				{
					// Ende
					StopDialog() ;
				}
				else
				{
					if( m_iDialogStepId == -1 )
					{
						m_RunningDialog.HideAllTexts() ;
						m_RunningDialog.HideAllChars() ;
					}
					m_iDialogStepId ++ ;
					m_RunningDialog.ShowAllDialogChars( m_iDialogStepId ) ;
					m_RunningDialog.ShowAllDialogItems( m_iDialogStepId ) ;
					m_RunningDialog.ApplyCamPos( m_iDialogStepId, false ) ;
					m_RunningDialog.ApplyCharEmotions( m_iDialogStepId ) ;
					ChangeDialogState( EDIALOGSTATE.WAITFORCAM ) ;
				}
				break ;
			case EDIALOGSTATE.WAITFORCAM:
				CScrollZoomCameraOrtho cam = CLocationManager.Instance.GetCurLocationCam() ;
				if( cam != null && cam.IsAnimating() )
				{
					break ;
				}
				// Emotions are applied a second time once the camera has settled, right before the
				// text appears.
				m_RunningDialog.ApplyCharEmotions( m_iDialogStepId ) ;
				m_RunningDialog.ShowDialogText( m_iDialogStepId ) ;
				ChangeDialogState( EDIALOGSTATE.WAITDLGSHOW ) ;
				break ;
			// WAITDLGSHOW and WAITDLGHIDE each pass through after a single frame.
			case EDIALOGSTATE.WAITDLGSHOW:
				ChangeDialogState( EDIALOGSTATE.WAITDELAY ) ;
				break ;
			case EDIALOGSTATE.WAITDELAY:
				if( m_RunningDialog.TextDelayFinished( m_iDialogStepId ) )
				{
					ChangeDialogState( EDIALOGSTATE.WAITINPUT ) ;
				}
				break ;
			case EDIALOGSTATE.WAITINPUT:
				// GetMouseButtonDown is true only in the frame the primary button goes down, so
				// holding it does not skip several texts.
				if( Input.GetMouseButtonDown( 0 ) )
				{
					m_RunningDialog.HideAllTexts() ;
					ChangeDialogState( EDIALOGSTATE.WAITDLGHIDE ) ;
				}
				break ;
			case EDIALOGSTATE.WAITDLGHIDE:
				ChangeDialogState( EDIALOGSTATE.START_NEXT_TEXT ) ;
				break ;
			case EDIALOGSTATE.NOTHING:
				break ;
		}
	}
	public void OnSceneChanged()
	{
	}
	public void OnLocationChanged( string _newLocation )
	{
		// Only a dialog waiting in START_TEXT_DELAYED reacts, and only if the new current location
		// is its own; a switch anywhere else keeps it waiting.
		if( m_RunningDialog != null && m_eDialogState == EDIALOGSTATE.START_TEXT_DELAYED )
		{
			if( CLocationManager.Instance.IsCurLocation( m_RunningDialog.Location ) )
			{
				ChangeDialogState( EDIALOGSTATE.START_NEXT_TEXT ) ;
			}
		}
	}
}
