/*
 * Wraps an AudioSource so that its volume is the product of the source's first-read volume, a
 * category factor from CAudioManager and a fade value clamped to 0–1, while its mute follows the
 * category. An outside caller drives UpdateAudio each frame. A pending delay counts down and then
 * asks the manager to play this object by name, fading in if a fade-in was queued. Otherwise an
 * active fade moves the fade value, and a finished fade-out stops the source. Otherwise
 * CheckForDestroy fires the one-shot Action on the playing-to-stopped edge and asks the manager to
 * destroy the object or prefab by name when its Keep flag is false.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[AddComponentMenu("DRALAVIAAudio/CCategorizedAudio")]
public class CCategorizedAudio : MonoBehaviour
{	
	public bool m_KeepGameObject = true;
	public bool m_KeepPrefab = true;		
	public AudioCategory m_AudioCategory;
	
	AudioSource m_AudioSource;
	
	FadeType m_FadingType;
	PlayType m_PlayType;
	
	float m_FadeSpeedPerSecond;
	float m_FadeTimeDuration;
	float m_DelayTimeDuration;
	
	/// <summary>
	/// A value of -1 means the volume has not been captured yet. OrigVolume reads the source volume
	/// once and keeps it, so later writes by UpdateVolume do not compound: authored 0.8 × category
	/// 0.5 × fade 1 gives 0.4, and the next update still starts from 0.8.
	/// </summary>
	float m_OrigVolume = -1.0f;
	
	Action<object[]> m_Action;
	object[] m_ActionParams;
	public Action<object[]> Action
	{
		get { return m_Action; }
		set { m_Action = value; }
	}
	
	public object[] ActionParams
	{
		get { return m_ActionParams; }
		set { m_ActionParams = value; }
	}
	
	/// <summary>
	/// Holds the playing state seen by the previous CheckForAction call, so the action fires only
	/// on the edge from playing to stopped.
	/// </summary>
	bool m_bWasPlaying;
	
	float m_FadeValue = 1.0f;
	bool m_NotYetPlayed = true;
	
    public AudioSource AudioSource 
	{
		get 
		{
			if (m_AudioSource == null)
			{
				m_AudioSource = GetComponent<AudioSource>();				
			}
			
			return m_AudioSource;
		}
		
		set
		{ m_AudioSource = value; }
    }
	
	public float OrigVolume
	{
		get
		{
			if(m_OrigVolume < 0.0f)
			{
				m_OrigVolume = AudioSource.volume;
			}
			return m_OrigVolume;
		}
	}
    
	public FadeType FadingType
	{
		get { return m_FadingType; }
		set { m_FadingType = value; }
	}
	
	public PlayType PlayType
	{
		get { return m_PlayType; }
		set 
		{
			// Passing KeepCurrent leaves the stored play type unchanged.
			if (value != PlayType.KeepCurrent) 
			{				
				m_PlayType = value; 
			}
		}
	}
	
	public float FadeSpeedPerSecond
	{
		get { return m_FadeSpeedPerSecond; }
		set { m_FadeSpeedPerSecond = value; }
	}
	
	public float FadeValue
	{
		get { return m_FadeValue; }
		set { m_FadeValue = value; }
	}
	
	public float DelayTimeDuration
	{
		get { return m_DelayTimeDuration; }
		set { m_DelayTimeDuration = value; }
	}
	
	public bool NotYetPlayed
	{
		get { return m_NotYetPlayed; }
		set { m_NotYetPlayed = value; }
	}
	
	public float FadeTimeDuration
	{
		get { return m_FadeTimeDuration; }
		set { m_FadeTimeDuration = value; }
	}

	/// <summary>
	/// Call ONCE as soon as AudioSource is created!
	/// </summary>
	public void Init()
	{
		AudioSource.playOnAwake = false;
		UpdateVolume();
		UpdateMute();
	}
	
	public void UpdateVolume()
	{
		// Clamps the fade value to 0–1 before it scales the volume; for example, 1.2 becomes 1.0.
		if(m_FadeValue > 1.0f)
		{
			m_FadeValue = 1.0f;
		}
		else if(m_FadeValue < 0.0f)
		{
			m_FadeValue = 0.0f;
		}
		
		AudioSource.volume = OrigVolume * CAudioManager.Instance.GetCategoryVolume(m_AudioCategory) * m_FadeValue;
	}
	
	public void UpdateMute()
	{
		AudioSource.mute = CAudioManager.Instance.GetCategoryMute(m_AudioCategory);
	}
	
	public bool IsFading()
	{
		return (m_FadingType != FadeType.NONE);
	}
	
	public bool IsDelayed()
	{
		return (m_DelayTimeDuration > 0.0f);
	}
	
	public void UpdateAudio(float deltaTime)
	{
		//Check for delay
		if (IsDelayed()) 
		{
			m_DelayTimeDuration -= CUtils.DeltaTimeUnaffected;
			
			// Once the countdown drops below zero, the delay is cleared and the manager is asked
			// to start this object by its GameObject name.
			if (m_DelayTimeDuration < 0.0f) 
			{
				m_DelayTimeDuration = 0.0f;
				
				if (m_FadingType == FadeType.IN) 
				{
					CAudioManager.Instance.PlayAndFadeIn(this.name, m_PlayType, m_FadeTimeDuration);					
				}
				else
				{
					CAudioManager.Instance.Play(this.name, m_PlayType);
				}
			}
		}			
		else if (IsFading()) 
		{
			// The fade value moves by speed × frame time. For example, a speed of -0.5 starting
			// from 1.0 reaches 0 after two seconds, and the OUT branch then stops the source.
			m_FadeValue += m_FadeSpeedPerSecond * CUtils.DeltaTimeUnaffected;
			m_FadeTimeDuration += CUtils.DeltaTimeUnaffected;
			UpdateVolume();
			
			if (m_FadingType == FadeType.IN) 
			{
				if (m_FadeValue >= 1.0f) 
				{
					m_FadeValue = 1.0f;
					m_FadingType = FadeType.NONE;
				}
			}
			else if (m_FadingType == FadeType.OUT) 
			{
				if (m_FadeValue <= 0.0f)
				{
					m_FadeValue = 0.0f;
					m_FadingType = FadeType.NONE;
					// Marks the audio as played so that a later CheckForDestroy may remove it.
					m_NotYetPlayed = false;
					AudioSource.Stop();
				}
			}
		}
		else
		{
			CheckForDestroy(); //delete when stopped
		}
	}
	
	public void Play()
	{
		AudioSource source = AudioSource;
		
		if (source != null)
		{
			if (m_PlayType == PlayType.Loop) 
			{
				source.loop = true;
			}
			else
			{
				source.loop = false;
			}
			
			// Once always restarts the clip; other play types start only if not already playing.
			if (m_PlayType == PlayType.Once || (m_PlayType != PlayType.Once && !AudioSource.isPlaying))
			{
				UpdateVolume();
				UpdateMute();
				
				source.Play();
			}
			
			// This is set even when an already-playing source was left untouched, which allows the
			// destroy check to run afterwards.
			m_NotYetPlayed = false;
		}
	}
	
	public void Stop()
	{
		// Marking the audio as played lets the CheckForDestroy call at the end remove it right
		// away.
		m_NotYetPlayed = false;
		
		AudioSource source = AudioSource;
		
		if (source != null)
		{
			source.Stop();
		}
		
		CheckForDestroy();
	}
	
	//Call every update
	void CheckForDestroy()
	{
		//Call an action if exist on the audioSource
		CheckForAction();
		
		//Check for fading or delay
		if (IsDelayed() || IsFading()) 
		{
			// This branch is reached from Stop while a delay or fade is still pending, and removes
			// the object by name according to the Keep flags.
			string sourceID = this.name;
			if (!m_KeepGameObject) 
			{
				CAudioManager.Instance.DestroyGameObject(sourceID);
			}
			
			if (!m_KeepPrefab) 
			{
				CAudioManager.Instance.DestroyPrefab(sourceID);
			}
		}
		
		// Requiring that the audio has been played keeps a newly created source from being
		// destroyed before it starts.
		if (m_NotYetPlayed == false && 
			AudioSource.isPlaying == false && 
			IsFading() == false &&
			IsDelayed() == false) 
		{ 
			//Not played this frame. => It can be destroyed (for frame that it was started)
			string sourceID = this.name;
			if (!m_KeepGameObject) 
			{
				CAudioManager.Instance.DestroyGameObject(sourceID);
			}
			
			if (!m_KeepPrefab) 
			{
				CAudioManager.Instance.DestroyPrefab(sourceID);
			}
			
			return;
		}
	}
	
	public bool IsPlaying()
	{
		return AudioSource != null && AudioSource.isPlaying;
	}
	
	//call every frame
	void CheckForAction()
	{
		bool bIsPlaying = IsPlaying();
		
		if (m_Action != null && m_bWasPlaying && bIsPlaying == false) 
		{
			m_Action(m_ActionParams);
			
			m_Action = null; //only fire once
			m_ActionParams = null; // and only when had an action beforehand
		}
		
		m_bWasPlaying = bIsPlaying;
	}
}
