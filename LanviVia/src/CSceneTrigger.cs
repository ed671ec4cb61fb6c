/*
 * A scene item that reacts to a hit. If it is enabled and collidable, it can show or hide a linked
 * scene item and play a sound. It can then turn itself off and may switch to a child location.
 * UpdateEnabled sets visibility and collision from the Invert and DontHide flags, then adds the
 * trigger to CTriggerManager or removes it, so that registration follows IsEnabled.
 */
using LanviVia;
using UnityEngine;


[System.Serializable]
public class CSceneTrigger : CSceneItem
{
	[SerializeField]
	bool m_bInvert;
	[SerializeField]
	bool m_bAutoDisable;
	[SerializeField]
	bool m_bDontHide;
	[SerializeField]
	bool m_bIsChildLocationTrigger;

	/// <summary>
	/// Not saved with the scene; Reset clears it to false, and only the DisableTriggerSound setter
	/// turns it on.
	/// </summary>
	[System.NonSerialized]
	bool m_bDisableTriggerSound;

	/// <summary>
	/// Stays -1 unless set; IsChildLocationTrigger needs a value above 0, so -1 or 0 means no
	/// location switch.
	/// </summary>
	[SerializeField]
	int m_iDstLocationUID = -1;

	/// <summary>
	/// The UID is resolved on each access through VisItemOnTrig; with -1 or an unknown UID the
	/// lookup yields null and the visibility step is skipped.
	/// </summary>
	[SerializeField]
	int m_iSetItemVisibleOnTrigUID = -1;
	[SerializeField]
	bool m_bVisItemVisible = true;
	[SerializeField]
	bool m_bVisItemDisableTrigger = true;

	[SerializeField]
	public CSoundObject m_TriggerSound = new CSoundObject();

	public override void Reset()
	{
		m_bDisableTriggerSound = false;
		base.Reset();
	}

	#region properties
	public bool		DisableTriggerSound							{
		set {
			m_bDisableTriggerSound = value;
		}
	}

	/// <summary>
	/// Unlike NotifySystemHit, this plays the sound even with a linked quest task, never calls
	/// NotifyHit and returns nothing.
	/// </summary>
	public void		NotifySystemHitGameCreator	()
	{
		if (IsEnabled && IsCollisionEnabled) {

			if (VisItemOnTrig != null) {
				CVisItemController.ControllVisItem(VisItemOnTrig, VisItemOnTrigEnabled, VisItemOnTrigDisableDrigger);
			}

			if (!m_bDisableTriggerSound) {
				m_TriggerSound.Play ();
			}
		}

		// Runs after the visibility and sound steps, so an auto-disabling trigger still fires once
		// before turning off.
		if (AutoDisable && IsEnabled) {
			Enabled = false;
		}

		if (IsChildLocationTrigger) {
			CLocationBase location = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(ChildLocationUID);
			if(location != null)
			{
				LanviVia.CLocationManager.Instance.HandleLocationSwitch(location.m_LocationName);
			}
		}
	}

	public void PlayTriggerSound()
	{
		m_TriggerSound.Play ();
	}

	/// <summary>
	/// Returns true when a quest task is linked or a child location is set. With neither, it
	/// returns false, since Unity events handle the hit.
	/// </summary>
	public bool NotifySystemHit()
	{
		if (IsEnabled && IsCollisionEnabled) {

			if (VisItemOnTrig != null) {
				CVisItemController.ControllVisItem(VisItemOnTrig, VisItemOnTrigEnabled, VisItemOnTrigDisableDrigger);
			}

            // A linked quest task mutes the trigger sound here.
            if (!m_bDisableTriggerSound && LinkedQuestTask == null)
            {
                m_TriggerSound.Play();
            }
		}

		if (AutoDisable && IsEnabled) {
			Enabled = false;
		}

        if (LinkedQuestTask != null)
        {
            // notify the hit quest trigger for a quest
            NotifyHit();

            if (IsChildLocationTrigger)
            {
                CLocationBase location = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(ChildLocationUID);
                if (location != null)
                {
                    LanviVia.CLocationManager.Instance.HandleLocationSwitch(location.m_LocationName);
                }
            }

            return true;
        }
        else if (IsChildLocationTrigger)
        {
            CLocationBase location = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(ChildLocationUID);
            if (location != null)
            {
                LanviVia.CLocationManager.Instance.HandleLocationSwitch(location.m_LocationName);
            }

            return true;
        }
        else
        {
            // hit detect is implemented by unity event, so this methods does not need to return true
            return false;
        }
	}

	public override void OnSceneChanged()
	{
		base.OnSceneChanged ();

		// Child-location triggers are switched on again after every scene change, while all other
		// triggers lose SystemEnabled.
		if (IsChildLocationTrigger) {
			SystemEnabled = true;
			Enabled = true;
		} else {
			SystemEnabled = false;
		}
	}

	public override void NotifyObjectSetup()
	{
		UpdateEnabled (IsEnabled);
	}

	/// <summary>
	/// Example: ChildLocationTrigger true with ChildLocationUID -1 gives false.
	/// </summary>
	public bool IsChildLocationTrigger
	{
		get { return ChildLocationTrigger && ChildLocationUID > 0; }
	}

	public bool ChildLocationTrigger
	{
		get { return m_bIsChildLocationTrigger; }
		set { 
			m_bIsChildLocationTrigger = value;
			// Turning this on clears Invert and AutoDisable, so the trigger is not inverted and
			// does not turn itself off after a hit.
			if(m_bIsChildLocationTrigger) 
			{
				Invert = false;
				AutoDisable = false;
			}
		}
	}

	public int							VisItemOnTrigUID		{
		get { return m_iSetItemVisibleOnTrigUID; }
		set { m_iSetItemVisibleOnTrigUID = value; }
	}

	public CSceneItem						VisItemOnTrig					{
		get { return CBaseDataHandler.GetDataObjectByUIDOrNull <CSceneItem> (m_iSetItemVisibleOnTrigUID); }
	}

	public bool							VisItemOnTrigEnabled			{
		get { return m_bVisItemVisible; }
		set { m_bVisItemVisible = value; }
	}

	public bool							VisItemOnTrigDisableDrigger			{
		get { return m_bVisItemDisableTrigger; }
		set { m_bVisItemDisableTrigger = value; }
	}

	public int						ChildLocationUID{
		get { return m_iDstLocationUID; }
		set { m_iDstLocationUID = value; }
	}

	/// <summary>
	/// Clearing the UID to -1 as well keeps IsChildLocationTrigger false.
	/// </summary>
	public void DisableInvalidCollectOptions()
	{
		ChildLocationTrigger = false;
		ChildLocationUID = -1;
	}

	public virtual bool Invert
	{
		get { return m_bInvert; }
		set {
			m_bInvert = value; 
			UpdateEnabled (IsEnabled);
		}
	}

	public virtual bool AutoDisable
	{
		get { return m_bAutoDisable; }
		set { 
			m_bAutoDisable = value; 
		}
	}

	public virtual bool DontHide
	{
		get { return m_bDontHide; }
		set { 
			m_bDontHide = value;
			UpdateEnabled (IsEnabled);
		}
	}

	#endregion

	#region methods
	protected override void		UpdateEnabled				(bool _bEnabled)
	{
		// With SystemEnabled and DontHide set, the base item stays enabled and only collision
		// follows _bEnabled.
		if(SystemEnabled && m_bDontHide)
		{
			base.UpdateEnabled (true);
			SetCollisionEnabled (_bEnabled);
		}
		else {
			if (_bEnabled) {
				// Inverted and enabled: the base item is disabled but collision is on, so the
				// trigger still reacts to hits while the base is off.
				if (m_bInvert) {
					base.UpdateEnabled (!_bEnabled);
					SetCollisionEnabled (_bEnabled);
				} else {
					base.UpdateEnabled (_bEnabled);
				}
			}
			else {
				base.UpdateEnabled (false);
			}
		}

		UpdateTriggerManager ();
	}

	void UpdateTriggerManager()
	{

		// Does nothing when no manager exists. Registration reads IsEnabled after the base update,
		// not _bEnabled.
		if (CTriggerManager.Instance == null) {
			return;
		}

		if(IsEnabled)
		{
			CTriggerManager.Instance.AddTrigger(this);
		}
		else
		{
			CTriggerManager.Instance.RemoveTrigger(this);
		}
	}

	#endregion

	public void RenderCollision()
	{
	}
}
