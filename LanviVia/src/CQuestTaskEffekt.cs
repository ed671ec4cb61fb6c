/*
 * Quest task that shows or hides a scene effect, found by UID, and plays or stops a sound with it.
 * StartTask moves the effect to the stored position when activating, then hands it to
 * CVisItemController. TraceFinished reports completion from the sound, then the effect, or at
 * once.
 */
using System;
using UnityEngine;

[Serializable]
public class CQuestTaskEffekt : CQuestTaskBase
{
	[NonSerialized]
	private CInsceneEffect m_Effect;

	[SerializeField]
	private bool m_bWaitForSoundFinished;

	[SerializeField]
	private int m_iObjectUID = -1;

	[SerializeField]
	private Vector3 m_EffectPosition = Vector3.zero;

	[SerializeField]
	private bool m_bActivate = true;

	[SerializeField]
	private CSoundObject m_Sfx = new CSoundObject();

	/// <summary>
	/// Resolved from m_iObjectUID on first use and cached; a null result is looked up again on each
	/// access.
	/// </summary>
	public CInsceneEffect Effect
	{
		get
		{
			if (m_Effect == null)
			{
				m_Effect = CBaseDataHandler.GetDataObjectByUIDOrNull<CInsceneEffect>(m_iObjectUID);
			}
			return m_Effect;
		}
	}

	public int ObjectUID
	{
		get
		{
			return m_iObjectUID;
		}
		set
		{
			m_iObjectUID = value;
		}
	}

	public Vector3 EffectPosition
	{
		get
		{
			return m_EffectPosition;
		}
		set
		{
			m_EffectPosition = value;
		}
	}

	public bool Activate
	{
		get
		{
			return m_bActivate;
		}
		set
		{
			m_bActivate = value;
		}
	}

	public bool WaitForSfx
	{
		get
		{
			return m_bWaitForSoundFinished;
		}
		set
		{
			m_bWaitForSoundFinished = value;
		}
	}

	public CSoundObject SfxObject
	{
		get
		{
			return m_Sfx;
		}
		set
		{
			m_Sfx = value;
		}
	}

	public string m_SfxFile
	{
		get
		{
			return m_Sfx.SoundFile;
		}
		set
		{
			m_Sfx.SoundFile = value;
		}
	}

	public override void OnSceneChanged()
	{
		base.OnSceneChanged();
	}

	/// <summary>
	/// A waited-for sound takes precedence over the effect; with neither, the task finishes at
	/// once.
	/// </summary>
	public override bool TraceFinished()
	{
		if (m_Sfx.IsSfxSet && m_bWaitForSoundFinished)
		{
			m_bFinished = !m_Sfx.IsPlaying;
		}
		else if (Effect != null)
		{
			m_bFinished = Effect.CheckWaitingEffectFinished();
		}
		else
		{
			m_bFinished = true;
		}
		return IsFinished;
	}

	public override void StartTask()
	{
		base.StartTask();
		// Position is applied only when activating, so deactivation leaves the effect where it is;
		// the sound is played or stopped even when no effect is found.
		if (Effect != null)
		{
			if (m_bActivate)
			{
				Effect.GameObject.transform.position = EffectPosition;
				if (Effect.Object != null)
				{
					Effect.Object.TransformFaderToEffectPosition(EffectPosition);
				}
			}
			CVisItemController.ControllVisEffect(Effect, m_bActivate, true);
		}
		if (m_bActivate)
		{
			m_Sfx.Play();
		}
		else
		{
			m_Sfx.Stop();
		}
	}
}
