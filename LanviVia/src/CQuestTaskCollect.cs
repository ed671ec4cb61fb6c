/*
 * Runs a quest task that finishes once every configured collect set has had all its triggers hit,
 * each set's follow-up dialog has ended, and the finish sound and a short delay have run out.
 * StartTask resets the run state, picks a finish sound from a random audio container, and links
 * and enables the triggers of each collect. NotifyHit rechecks the sets still open, starts the
 * dialog of any set that just completed and plays a trigger sound for the hit. TraceFinished is
 * polled to restore HUD, cursor and triggers after a dialog ends and to work out the finished
 * state. OnUpdateTask drains the finish delay, and location changes can fire a one-time location
 * sound and a one-time location dialog.
 */
using UnityEngine;
using System;
using LanviVia;



/// <summary>
/// quest task to collect X of all wimmel things placed around the scene.
/// </summary>
[Serializable]
public class CQuestTaskCollect : CQuestTaskBase
{
	/// <summary>
	/// Runtime-only state that is not saved with the asset; StartTask resets all of these flags,
	/// though m_bAllCollected is only reset when at least one collect is defined.
	/// </summary>
	[NonSerialized]
	private bool m_bLocationSndPlayed = false;

	// Location dialog played flags
	[NonSerialized]
	private bool m_bLocationDlgPlayed = false;
	[NonSerialized]
	private bool m_bLocationDlgFinished = false;

	/// <summary>
	/// True once all sets are collected and every sub dialog has finished; OnUpdateTask only counts
	/// down the finish delay while this is set.
	/// </summary>
	[NonSerialized]
	private bool m_bLocalFinished = false;
	/// <summary>
	/// True when the finish sound has stopped playing, or when there is no finish sound to wait
	/// for.
	/// </summary>
	[NonSerialized]
	private bool m_bLocalSoundFinished = false;
	[NonSerialized]
	private bool m_bFinishSoundPlayed = false;
	/// <summary>
	/// Sound name picked at random in StartTask from the finish container; null when the container
	/// could not be loaded.
	/// </summary>
	[NonSerialized]
	private string m_pSfxFoundAll = null;

	/// <summary>
	/// Aggregate that NotifyHit recomputes over all entries; TraceFinished combines it with the sub
	/// dialog flags.
	/// </summary>
	[NonSerialized]
	bool m_bAllCollected = false;
	
	
	//! data for collector.
	[SerializeField]
	private CQuestTaskCollectData[] m_collects = new CQuestTaskCollectData[] { new CQuestTaskCollectData(), new CQuestTaskCollectData() };
	
	/// <summary>
	/// UID of the location whose entry plays m_LocationSound; a negative value disables the
	/// location sound.
	/// </summary>
	[SerializeField]
	private int m_iSndLocationUID = -1; //!< just for easier determination in editor
	[SerializeField]
	public CSoundObject m_LocationSound = new CSoundObject();
	
	/// <summary>
	/// The location dialog needs both this location UID and the dialog UID below to be
	/// non-negative.
	/// </summary>
	[SerializeField]
	private int m_iDlgLocationUID = -1;
	[SerializeField]
	public int m_iDlgLocationDlgUid = -1;
	
	/// <summary>
	/// Index of the collect entry whose sub dialog is running, or -1; TraceFinished marks that
	/// entry finished once no dialog is running.
	/// </summary>
	[NonSerialized]
	private int m_iTraceSubDialogDoneIdx = -1;

	/// <summary>
	/// Seconds to wait after m_bLocalFinished before m_bFinished may become true; StartTask resets
	/// it to 0.5.
	/// </summary>
	[NonSerialized]
	private float m_fFinishDelay = 0.5f;
	
	// Feedback Sounds
	[SerializeField]
	public CRandomSoundObject m_FeedbackAviable = new CRandomSoundObject();
	[SerializeField]
	public CRandomSoundObject m_FeedbackUsed = new CRandomSoundObject();
	[SerializeField]
	public CRandomSoundObject m_FeedbackFinished = new CRandomSoundObject();
	
	 
	public override void OnLocationChanged(string _newLocation)
	{
		base.OnLocationChanged(_newLocation);
		// The location sound plays at most once per task start.
		if ( m_bLocationSndPlayed == false
			&& m_LocationSound.IsSfxSet == true
			&& m_iSndLocationUID >= 0 )
		{
			// The UID is resolved on every change, and the sound plays only when the resolved
			// location's name equals the new location.
			CLocationBase locBase = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(m_iSndLocationUID);
			if ( locBase != null 
				&& locBase.m_LocationName == _newLocation ) {
				CAudioManager.Instance.Play( m_LocationSound.SoundFile );
				m_bLocationSndPlayed = true;
			}
		}

		// Checked on every change, so the dialog's location may differ from the sound's.
		TryStartLocationDialog(_newLocation);
	}

	/// <summary>
	/// Starts the location dialog at most once per task run: it hides the appirator, puts the HUD
	/// in dialog mode, hides the cursor and disables triggers, and TraceFinished undoes all of this
	/// once the dialog stops.
	/// </summary>
	private void TryStartLocationDialog(string _newLocation)
	{
		if ( m_iDlgLocationUID < 0 || m_iDlgLocationDlgUid < 0 || m_bLocationDlgPlayed == true ) {
			return;
		}
		
		CLocationBase locBase = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(m_iDlgLocationUID);
		CSceneDialog dlg = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneDialog>(m_iDlgLocationDlgUid);
		
		if ( locBase == null || dlg == null ) {
			return;
		}
		
		if ( locBase.m_LocationName != _newLocation ) {
			return;
		}

		// Set before the dialog starts so that later location changes skip it.
		m_bLocationDlgPlayed = true;

		CGuiHUDAppirator.AppiratorEnabled = false;
		if ( CGameManager.Instance != null ) {
			CGameManager.Instance.GetHudBasic().ChangeMode(CGuiHUDBasic.eMODE.MODE_DIALOG, false);
			CGameManager.Instance.EnableCursor(false, false);
		}

		if ( CTriggerManager.Instance != null ) {
			CTriggerManager.Instance.Enabled = false;
		}

		CDialogController.Instance.StartDialog(dlg);
	}

	public override void OnSceneChanged()
	{
		base.OnSceneChanged();
	}
	

	public int SndLocationUID {
		get { return m_iSndLocationUID; } 
		set { m_iSndLocationUID = value; }
	  }
	
	public int DlgLocationUID {
		get { return m_iDlgLocationUID; } 
		set { m_iDlgLocationUID = value; }
	}
	
	public int DlgLocationDlgUID {
		get { return m_iDlgLocationDlgUid; } 
		set { m_iDlgLocationDlgUid = value; }
	}
	
	
	public int MaxCollects
	{
		get { return m_collects.Length; }
	}
	        
	/// <summary>
	/// return collect data with given index. Will return null if index is out of range.
	/// </summary>
	/// <param name="_idx"></param>
	/// <returns></returns>
	public CQuestTaskCollectData GetCollectData( int _idx )
	{
		if ( _idx < 0 || _idx >= MaxCollects ) {
			return null;
		}
		return m_collects[_idx];
	}

	/// <summary>
	/// True if at least one entry has a Collect; with none, TraceFinished finishes the task on its
	/// first call.
	/// </summary>
	private bool HasDefinedCollect()
	{
		bool hasDefined = false;
		foreach ( CQuestTaskCollectData data in m_collects ) {
			if ( data.Collect != null ) {
				hasDefined = true;
			}
		}
		return hasDefined;
	}
	
	/// <summary>
	/// Polled each frame and returns IsFinished. The order matters: first the end of the location
	/// dialog is handled, then the end of a sub dialog, then the local and sound finish states are
	/// updated, and only after the delay has reached zero does m_bFinished get set.
	/// </summary>
	public override bool TraceFinished ()
	{
		// Trace end of dialog.
		if ( m_bLocationDlgFinished == false && m_bLocationDlgPlayed == true && CDialogController.IsDialogRunning() == false ) {
			// Restores the state that TryStartLocationDialog turned off, exactly once per run.
			CGuiHUDAppirator.AppiratorEnabled = true;
			if ( CGameManager.Instance != null ) {
				CGameManager.Instance.GetHudBasic().ChangeMode(CGuiHUDBasic.eMODE.MODE_SCENE, true);
				CGameManager.Instance.EnableCursor(true, true);
			}
			if ( CTriggerManager.Instance != null ) {
				CTriggerManager.Instance.Enabled = true;
			}
			m_bLocationDlgFinished = true;
		}

		// if no collect is defined at all, then do nothing
		if ( HasDefinedCollect() == false ) {
			m_bFinished = true;
			return IsFinished;
		}
		
		bool restartTask = false;

		// When the tracked sub dialog has ended, its entry counts as done; restartTask then
		// returns the HUD to scene mode below if collecting still goes on.
		if ( m_iTraceSubDialogDoneIdx >= 0 ) { 
			if ( CDialogController.IsDialogRunning() == false )
			{
				m_collects[m_iTraceSubDialogDoneIdx].m_bSubDialogFinished = true;
				m_iTraceSubDialogDoneIdx = -1;
				restartTask = true;
			}
		}
		
		bool subDialogsFinished = true;
		
		foreach ( CQuestTaskCollectData col in m_collects ) {
			
			if ( col.m_bSubDialogFinished == false ) {
				subDialogsFinished = false;
			}
		}
		
		m_bLocalFinished = m_bAllCollected && subDialogsFinished;

		// Starts the finish sound once. If there is no sound manager instance, the sound is
		// treated as already finished.
		if ( m_bLocalFinished == true && m_bFinishSoundPlayed == false ) {
			if ( CSoundManager.Instance != null ){
				CAudioManager.Instance.Play( m_pSfxFoundAll, PlayType.Once );
				
				m_bFinishSoundPlayed = true;
				m_bLocalSoundFinished = false;
			}	
			else {
				m_bFinishSoundPlayed = true;
				m_bLocalSoundFinished = true;
			}
		} else if ( m_bLocalFinished == true && m_bFinishSoundPlayed == true ) {
			// While the finish sound is still playing, m_bLocalSoundFinished stays false and holds
			// back completion.
			if ( string.IsNullOrEmpty(m_pSfxFoundAll) == true ) {
				m_bLocalSoundFinished = true;
			}
			else {
				// The finish sound plays once, so "done" means it is no longer playing.
				m_bLocalSoundFinished = !CAudioManager.Instance.IsPlaying( m_pSfxFoundAll );
			}
		}

		// wenn delay von null reduziere den bis bei mit 0 sind.
		if ( m_fFinishDelay <= 0.0f ) {
			// For example, with no finish sound: the last sub dialog ends and m_bLocalFinished
			// becomes true; OnUpdateTask then drains 0.5 s over the next frames, and the first
			// poll after the delay hits 0 sets m_bFinished.
			m_bFinished = m_bLocalFinished && m_bLocalSoundFinished;
		} 
		
		// If the task is completing, the HUD is left in dialog mode and only restored when
		// collecting continues.
		if ( restartTask && m_bLocalFinished == false ) {
			if ( CGameManager.Instance != null ) {
				CGameManager.Instance.GetHudBasic().ChangeMode(CGuiHUDBasic.eMODE.MODE_SCENE, true);
				CGameManager.Instance.EnableCursor(true, true);
			}

			if ( CTriggerManager.Instance != null ) {
				CTriggerManager.Instance.Enabled = true;
			}
		}
		
		return IsFinished;
	}
	
	/// <summary>
	/// Counts down only after local completion and clamps at 0, so the check in TraceFinished sees
	/// exactly 0.
	/// </summary>
	public override void OnUpdateTask(float _fElapsedTime)
	{
		if ( m_bLocalFinished == true && m_fFinishDelay > 0.0f ) {
			m_fFinishDelay -= _fElapsedTime;
			if ( m_fFinishDelay < 0.0f ) {
				m_fFinishDelay = 0.0f;	
			}
		}
	}
	
	/// <summary>
	/// With a dialog, the entry becomes unfinished and its index is tracked for TraceFinished,
	/// while the HUD and triggers are switched off. Without a dialog, the entry counts as finished
	/// at once.
	/// </summary>
	private void TryStartSubDialog( int _idx )
	{
		if ( _idx < 0 || _idx >= MaxCollects ) {
			return;
		}
		
		CSceneDialog dlg = m_collects[_idx].Dialog;
		if ( dlg != null ) {
			m_collects[_idx].m_bSubDialogFinished = false;
			
			m_iTraceSubDialogDoneIdx = _idx;
			
			if ( CGameManager.Instance != null ) {
				CGameManager.Instance.GetHudBasic().ChangeMode(CGuiHUDBasic.eMODE.MODE_DIALOG, false);
				CGameManager.Instance.EnableCursor(false, false);
			}
			
			if ( CTriggerManager.Instance != null ) {
				CTriggerManager.Instance.Enabled = false;
			}
			
			CDialogController.Instance.StartDialog(dlg);
		} else {
			m_collects[_idx].m_bSubDialogFinished = true;
		}
	}

	
	

	/// <summary>
	/// Returns false when there is no current location. Otherwise it returns true only if every
	/// entry that has a Collect reports all collected for the current location's uid; entries
	/// without a Collect are ignored.
	/// </summary>
	private bool TraceAllLocationCollected()
	{
		CLocationBase locBase = CLocationManager.Instance.GetCurLocationData();
		if ( locBase == null ) {
			return false;
		}
		
		
		foreach ( CQuestTaskCollectData cData in m_collects ) {
			if ( cData != null
				&& cData.Collect != null
				&& cData.Collect.CheckAllCollectedLocation(locBase.uid) == false ) {
				return false;
			}
		}	
		
		return true;
	}

	/// <summary>
	/// Only entries that are not yet complete are rechecked. Their collected counts are summed to
	/// choose which trigger sound to play, and each entry that completes on this call starts its
	/// sub dialog.
	/// </summary>
	public override void NotifyHit()
	{
		bool dialogStarted = false;

		int numTotalCollected = 0;
		int idx = 0;
		foreach ( CQuestTaskCollectData data in m_collects ) {
			if ( data.m_bAllCollected == false ) {

				if ( data.Collect == null ) {
					data.m_bAllCollected = true;
					data.m_bSubDialogFinished = true;
				} else {
					numTotalCollected += data.Collect.GetNumCollected();
					data.m_bAllCollected = data.Collect.CheckAllCollected();

					if (  data.m_bAllCollected == true ) {
						TryStartSubDialog(idx);
						dialogStarted = true;
					}
				}
			}
			idx++;
		}	
		
		m_bAllCollected = true;
		foreach (  CQuestTaskCollectData data in m_collects ) {
			if ( data.m_bAllCollected == false ) {
				m_bAllCollected = false;
			}
		}
		
		// Once everything is collected, every collect is unlinked from this task.
		if ( m_bAllCollected == true ) {
			foreach ( CQuestTaskCollectData data in m_collects ) {
				if ( data.Collect != null ) {
					data.Collect.LinkedQuestTask = null;
				}
			}
		} else {
			if (  numTotalCollected > 0 ) {
				// First one does not count.
				numTotalCollected--;
				
				// Maps the decremented count to a trigger across the collects in order: offset 0
				// within a collect is the collect itself, and offset n is m_SubTriggerList[n-1].
				// Example: two collects with 3 triggers each and a count of 5 gives 4; 4 is not
				// below 3, so total becomes 3; 4 is below 6, so the offset is 1 and the second
				// collect's m_SubTriggerList[0] plays.
				CSceneTrigger triggerObject = null;
				int total = 0;
				foreach ( CQuestTaskCollectData data in m_collects ) {
					if ( data.Collect != null ) {
						if ( numTotalCollected < ( total + data.Collect.NumTriggers ) ) {
							int count = numTotalCollected - total;
							
							if ( count == 0  ) {
								triggerObject = data.Collect;
							} else {
								triggerObject = data.Collect.m_SubTriggerList[count-1];
							}
							break;
						} else {
							total += data.Collect.NumTriggers;
						}
					}
				}
				
				if ( triggerObject != null ) {
					triggerObject.PlayTriggerSound();
				}

				
			}
		}
		
		// The find sound plays on every hit, and the find-all sound plays as well when some entry
		// completed during this call.
		if ( CAudioManager.Instance != null ) {
			CAudioManager.Instance.Play( "sfx_sc_object_find" );  	
			if ( dialogStarted ) {
				CAudioManager.Instance.Play( "sfx_sc_object_find_all" );  	
			}
		}
	}

	public override void OnFinishTask()
	{
		base.OnFinishTask ();
		CGuiHUDAppirator.AppiratorEnabled = false;
	}
	
	/// <summary>
	/// The appirator reload time depends on the total number of triggers: up to 10 gives 60 s, up
	/// to 15 gives 40 s, up to 20 gives 30 s, and more gives 20 s. For example, 12 triggers gives
	/// 40 s; the initial 2.0 is always overwritten.
	/// </summary>
	public override void StartTask()
	{
		CGuiHUDAppirator.AppiratorEnabled = true;
		if ( CGameManager.Instance != null ) {
			int numTrigger = 0;
			foreach ( CQuestTaskCollectData data in m_collects ) {
				if ( data.Collect != null ) {
					numTrigger += data.Collect.NumTriggers;
				}
			}
			
			float appiratorTime = 2.0f;
			if ( numTrigger <= 10 ) {
				appiratorTime = 60.0f; 
			} else if ( numTrigger <= 15 ) { 
				appiratorTime = 40.0f;
			} else if ( numTrigger <= 20 ) {
				appiratorTime = 30.0f;
			} else {
				appiratorTime = 20.0f;
			}

			CGameManager.Instance.GetHudBasic().SetHelpReloadTime(appiratorTime);
			CGameManager.Instance.GetHudBasic().SetHelpFeedbackAviable(m_FeedbackAviable.SoundFile);
			CGameManager.Instance.GetHudBasic().SetHelpFeedbackUsed(m_FeedbackUsed.SoundFile);

		}

		// The base start runs before the local flags are reset below.
		base.StartTask ();

		m_bLocalFinished = false;
		m_bLocalSoundFinished = false;
		m_bLocationSndPlayed = m_bLocationDlgPlayed = m_bLocationDlgFinished = false;
		m_fFinishDelay = 0.5f;
		m_iTraceSubDialogDoneIdx = -1;
		
		// Default container name, replaced by the configured finish sound when one is set; both
		// are loaded from the Resources folder under Sounds/AudioRandomContainer.
		string finishSoundName = "WimmelFeedbackFinish_JPB";
		
		if(m_FeedbackFinished.IsSfxSet){
			
			finishSoundName = m_FeedbackFinished.SoundFile;
		}
		
		// Load file with name
		
		CRandomAudio ra = Resources.Load("Sounds/AudioRandomContainer/"+finishSoundName,typeof(CRandomAudio)) as CRandomAudio;
		
		if(ra != null)
		{
			m_pSfxFoundAll = ra.GetRandomAudio();
		}
		else{
			m_pSfxFoundAll = null;
		}
		
		
		// Without a finish sound, the sound counts as played and finished, so TraceFinished does
		// not wait for it.
		if ( string.IsNullOrEmpty( m_pSfxFoundAll ) == true ) {
			m_bFinishSoundPlayed = true;
			m_bLocalSoundFinished = true;
		} else {
			m_bFinishSoundPlayed = false;
			m_bLocalSoundFinished = false;
		}
		
		
		// Only when a collect exists are scene mode, cursor and triggers enabled. Each entry that
		// has a Collect is linked back to this task with its triggers enabled, and entries without
		// a Collect count as complete.
		if ( HasDefinedCollect() == true ) {
			
			if ( CGameManager.Instance != null ) {
				CGameManager.Instance.GetHudBasic().ChangeMode(CGuiHUDBasic.eMODE.MODE_SCENE, true);
				CGameManager.Instance.EnableCursor(true, true);
			}

			if ( CTriggerManager.Instance != null ) {
				CTriggerManager.Instance.Enabled = true;
			}


			foreach ( CQuestTaskCollectData data in m_collects ) {
				if ( data.Collect != null ) {
					data.m_bAllCollected = false;
					data.m_bSubDialogFinished = false;
					data.Collect.LinkedQuestTask = this;
					data.Collect.SystemEnabled = true;
					data.Collect.EnableAllTriggers();
				} else {
					data.m_bAllCollected = true;
					data.m_bSubDialogFinished = true;
				}
			}
			

			
			m_bAllCollected = false;
		}

	}
}
