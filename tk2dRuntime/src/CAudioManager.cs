/*
 * Plays sounds by name and owns their per-category volume, mute and ducking state. A name resolves
 * to an existing CCategorizedAudio instance, else a cached prefab that is instantiated, else a
 * prefab loaded from Resources. Each instance is kept under one persistent container and tracked
 * by name. Volume and mute changes are pushed to instances through UpdateVolume and UpdateMute.
 * OnAddManager must run first because it builds the arrays, settings and container every other
 * method uses. Each update ticks every instance and ramps a ducking multiplier down while ducking
 * sounds play, then back up after the last one stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CAudioManager : CDralaviaManagerBase
{
	private const CDralaviaLogType LOGTYPE = CDralaviaLogType.eAudioManager;
	/// <summary>
	/// Set in OnAddManager and cleared in OnRemoveManager, so it is null outside that span.
	/// </summary>
	private static CAudioManager s_Instance;
	
	// Ducking
	private float m_DuckingVolume = 0.4f;
	/// <summary>
	/// Seconds for the ducking multiplier to fall from 1.0 to m_DuckingVolume, which is the lowest
	/// value it reaches.
	/// </summary>
	private float m_DuckingFadeOutTime = 0.2f;
	/// <summary>
	/// Seconds for the multiplier to climb from m_DuckingVolume back to 1.0 once no ducking sound
	/// is playing.
	/// </summary>
	private float m_DuckingFadeInTime = 0.5f;
	/// <summary>
	/// Categories that GetCategoryVolume scales by the ducking multiplier. As created, it holds one
	/// element: the enum value 0.
	/// </summary>
	private AudioCategory[] m_DuckingCategories = new AudioCategory[1];
	/// <summary>
	/// float.MinValue makes the elapsed time in OnUpdateManager enormous, so the ramp-time checks
	/// fail until a real start time is stored.
	/// </summary>
	private	float m_DuckingFadeOutStartTime = float.MinValue;
	private	float m_DuckingFadeInStartTime = float.MinValue;
	/// <summary>
	/// Lies between m_DuckingVolume and 1.0. It is read by GetCategoryVolume for ducked categories.
	/// </summary>
	private float m_DuckingCurrentMultiplier = 1.0f;
	/// <summary>
	/// Sounds started with ducking. A list, so the same instance can be present more than once.
	/// Entries leave in OnUpdateManager once their AudioSource is null or stopped.
	/// </summary>
	private List<CCategorizedAudio> m_DuckingPrimaryAudios;

	/// <summary>
	/// Prefab assets by name. Filled only by LoadAudioPrefabAndCreateGameObject and used to
	/// re-instantiate a sound whose instance was destroyed.
	/// </summary>
	private Dictionary<string, GameObject> m_AudioPrefabs = new Dictionary<string, GameObject>();
	/// <summary>
	/// One live instance per name. Every lookup, play, stop and volume pass goes through this map.
	/// </summary>
	private Dictionary<string, CCategorizedAudio> m_CategorizedAudios = new Dictionary<string, CCategorizedAudio>();
	private Dictionary<string, CRandomAudio> m_RandomAudios = new Dictionary<string, CRandomAudio>();
	/// <summary>
	/// The volume and mute arrays are indexed by (int)AudioCategory, so each category value must
	/// lie in 0 to this count minus one.
	/// </summary>
	private int m_NumberOfAudioTypes = 0;
	private float[] m_CategoryVolumes;
	private bool[] m_CategoryMutes;
	/// <summary>
	/// Found by object name at start-up. It stays null if no such object exists, which turns
	/// Activate and Deactivate into no-ops.
	/// </summary>
	private AudioListener m_AudioListener;
	private CAudioManagerSettings m_Settings;
	
	private GameObject m_AudioPrefabGameObject;
	
	/// <summary>
	/// Parent of all sound instances. It survives scene loads and carries its own AudioListener.
	/// </summary>
	private GameObject m_AudioPrefabsContainer;

	public static CAudioManager Instance {
		get { return s_Instance; }
	}
	
	protected override void OnAddManager ()
	{
		s_Instance = this;
		
		// Init sound volumes per category
		m_NumberOfAudioTypes = Enum.GetNames(typeof(AudioCategory)).Length;
		m_CategoryVolumes = new float[m_NumberOfAudioTypes];
		m_CategoryMutes = new bool[m_NumberOfAudioTypes];
		for(int i=0; i<m_NumberOfAudioTypes; ++i)
		{
			m_CategoryVolumes[i] = 1.0f;
			m_CategoryMutes[i] = false;
		}
		
		// Get AudioListener for singleton checking
		GameObject audioListenerGameObject = GameObject.Find("AudioListenerGameObject");
		if(audioListenerGameObject != null)
		{
			m_AudioListener = audioListenerGameObject.GetComponent<AudioListener>();
		}
		
		// Load Settings
		GameObject audioPrefab = (GameObject)Resources.Load("Sounds/AudioPrefab");
		if(audioPrefab == null)
		{
			audioPrefab = (GameObject)Resources.Load("Audio/AudioPrefab");
		}
		m_Settings = audioPrefab.GetComponent<CAudioManagerSettings>();
		
		// Create Audio Container
		m_AudioPrefabsContainer = new GameObject("AudioPrefabsContainer");
		m_AudioPrefabsContainer.AddComponent<CDontDestroyOnLoad>();
		m_AudioPrefabsContainer.AddComponent<AudioListener>();

		m_DuckingPrimaryAudios = new List<CCategorizedAudio>();
	}

	/// <summary>
	/// Writes the category count, then a float volume and a bool mute for each category in enum
	/// order. DeSerialize reads exactly this layout.
	/// </summary>
	public void Serialize(MemoryStream _ms)
	{
		CUtils.WriteToStream(_ms, m_NumberOfAudioTypes);
		for(int i=0; i<m_NumberOfAudioTypes; ++i)
		{
			CUtils.WriteToStream(_ms, m_CategoryVolumes[i]);
			CUtils.WriteToStream(_ms, m_CategoryMutes[i]);
		}
	}

	/// <summary>
	/// Reads the count stored in the stream rather than the current enum size. It applies values
	/// through the setters, so they are clamped and pushed to live instances; a stored volume of
	/// 0.005 comes back as 0.
	/// </summary>
	public void DeSerialize(MemoryStream _ms)
	{
		int numberOfAudioTypes = CUtils.ReadFromStreamInt(_ms);
		for(int i=0; i<numberOfAudioTypes; ++i)
		{
			SetCategoryVolume((AudioCategory)(i), CUtils.ReadFromStreamFloat(_ms));
			SetCategoryMute((AudioCategory)(i), CUtils.ReadFromStreamBool(_ms));
		}
	}
	
	protected override void OnRemoveManager ()
	{
		s_Instance = null;
		Resources.UnloadUnusedAssets();
	}
	
	public void DeactivateGlobalAudioListener()
	{
		if(m_AudioListener != null)
		{
			m_AudioListener.enabled = false;
		}
	}
	
	public void ActivateGlobalAudioListener()
	{
		if(m_AudioListener != null)
		{
			m_AudioListener.enabled = true;	
		}
	}
	
	public List<CCategorizedAudio> GetByMatchingNameRegularExpression(string regularExpression)
	{
		List<CCategorizedAudio> matchingCategorizedAudios = new List<CCategorizedAudio>();

		return matchingCategorizedAudios;
	}

	/// <summary>
	/// Play runs before Fade because Fade returns with a warning unless the AudioSource is already
	/// playing. Ducking is not used.
	/// </summary>
	public bool PlayAndFadeIn(string _Name, PlayType _PlayType, float _FadeDuration)
	{
		GameObject obj = GetGameObject(_Name);
		if(obj != null)
		{
			CCategorizedAudio ca = obj.GetComponent<CCategorizedAudio>();
			Play(ca, _PlayType, false);
			ca.FadeValue = 0.0f;
			Fade(ca, _FadeDuration, FadeType.IN);
			return true;
		}
		CDralaviaDebug.LogWarning("PlayAndFadeIn(...) no such sound: " + _Name, CDralaviaLogType.eAudioManager);
		return false;
	}
	
	/// <summary>
	/// With a positive delay it pauses the source and only records the delay, play type, fade
	/// duration and fade type on the instance. Nothing plays during this call. A zero or negative
	/// delay plays at once with no fade.
	/// </summary>
	public bool PlayAndFadeInDelayed(string _Name, PlayType _PlayType, float _FadeDuration, float _DelayInSeconds)
	{
		GameObject obj = GetGameObject(_Name);
		if(obj != null)
		{
			CCategorizedAudio ca = obj.GetComponent<CCategorizedAudio>();
			if(ca != null)
			{
				if(_DelayInSeconds > 0.0f)
				{
					if(ca.AudioSource != null)
					{
						ca.AudioSource.Pause();
					}
					ca.FadeValue = 0.0f;
					ca.DelayTimeDuration = _DelayInSeconds;
					ca.PlayType = _PlayType;
					ca.FadeTimeDuration = _FadeDuration;
					ca.FadingType = FadeType.IN;
					return true;
				}
				else
				{
					return Play(_Name, _PlayType);
				}
			}
		}
		CDralaviaDebug.LogWarning("PlayAndFadeInDelayed(...) no such sound: " + _Name, CDralaviaLogType.eAudioManager);
		return false;
	}
	
	/// <summary>
	/// Checks existing instances only, so unlike Play it never loads or instantiates anything.
	/// IsDelayed works the same way.
	/// </summary>
	public bool IsPlaying(string _Name)
	{
		GameObject go = SearchExistingGameObjects(_Name);
		if(go != null)
		{
			CCategorizedAudio ca = go.GetComponent<CCategorizedAudio>();
			if(ca != null && ca.IsPlaying())
			{
				return true;
			}
		}
		return false;
	}
	
	public bool IsDelayed(string _Name)
	{
		GameObject go = SearchExistingGameObjects(_Name);
		if(go != null)
		{
			CCategorizedAudio ca = go.GetComponent<CCategorizedAudio>();
			if(ca != null && ca.IsDelayed())
			{
				return true;
			}
		}
		return false;
	}

	public bool TryPlay(string _Name)
	{
		return TryPlay(_Name, PlayType.Once);
	}
	
	/// <summary>
	/// Plays only when no instance exists yet or the existing one is not playing. It returns false
	/// rather than restarting a sound that is still playing.
	/// </summary>
	public bool TryPlay(string _Name, PlayType _PlayType)
	{
		GameObject go = SearchExistingGameObjects(_Name);
		if(go != null)
		{
			CCategorizedAudio ca = go.GetComponent<CCategorizedAudio>();
			if(ca == null || !ca.IsPlaying())
			{
				return Play(_Name, _PlayType);
			}
		}
		else
		{
			return Play(_Name, _PlayType);
		}
		return false;
	}

	/// <summary>
	/// The callback and its parameters are stored on the instance, and play type is forced to Once.
	/// Unlike the Play overloads, it neither applies ducking nor refreshes mutes;
	/// StopAndCancelCallback clears the callback.
	/// </summary>
	public bool PlayWithAction(string _Name, Action<object[]> _Action, object[] _Params)
	{
		CCategorizedAudio ca = GetCategorizedAudio(_Name);
		if(ca != null)
		{
			ca.Action = _Action;
			ca.ActionParams = _Params;
			ca.PlayType = PlayType.Once;
			ca.Play();
			return true;
		}
		CDralaviaDebug.LogWarning("PlayWithAction(): No such sound-prefab: " + _Name, CDralaviaLogType.eAudioManager);
		return false;
	}

	public bool Play(string _Name)
	{
		return Play(_Name, PlayType.Once, false);
	}
	
	public bool Play(string _Name, PlayType _PlayType)
	{
		return Play(_Name, _PlayType, false);
	}

	public bool Play(string _Name, PlayType _PlayType, bool _Ducking)
	{
		GameObject gameObject = GetGameObject(_Name);
		if(gameObject != null)
		{
			CCategorizedAudio ca = gameObject.GetComponent<CCategorizedAudio>();
			if(ca != null)
			{
				return Play(ca, _PlayType, _Ducking);
			}
		}
		CDralaviaDebug.LogWarning("No such sound-prefab: " + _Name, CDralaviaLogType.eAudioManager);
		return false;
	}

	/// <summary>
	/// With a positive delay it returns true after storing the delay and play type, without playing
	/// yet. Otherwise it goes through the immediate Play path.
	/// </summary>
	public bool Play(string _Name, PlayType _PlayType, float _DelayInSeconds)
	{
		GameObject gameObject = GetGameObject(_Name);
		if(gameObject != null)
		{
			CCategorizedAudio ca = gameObject.GetComponent<CCategorizedAudio>();
			if(ca != null)
			{
				if(_DelayInSeconds > 0.0f)
				{
					ca.DelayTimeDuration = _DelayInSeconds;
					ca.PlayType = _PlayType;
					return true;
				}
				else
				{
					return Play(_Name, _PlayType);
				}
			}
		}
		CDralaviaDebug.LogWarning("No such sound-prefab: " + _Name, CDralaviaLogType.eAudioManager);
		return false;
	}

	/// <summary>
	/// Moves the single instance for this name out of the container, under the parent and onto its
	/// position. A later call with another parent moves it again. A null parent returns false
	/// without a warning.
	/// </summary>
	public bool Play(string _Name, PlayType _PlayType, float _DelayInSeconds, GameObject parent)
	{
		/* Try to play the sound:
		*	-> adding our AudioPrefab to our parent
		*	-> setting AudioPrefab's position to our parent 
		*/ 
		if(parent == null)
			return false;
		GameObject gameObject = GetGameObject(_Name);
		if(gameObject != null)
		{
			gameObject.transform.parent = parent.transform;
			gameObject.transform.position = parent.transform.position;
		}
		if(gameObject != null)
		{
			CCategorizedAudio ca = gameObject.GetComponent<CCategorizedAudio>();
			if(ca != null)
			{
				if(_DelayInSeconds > 0.0f)
				{
					ca.DelayTimeDuration = _DelayInSeconds;
					ca.PlayType = _PlayType;
					return true;
				}
				else
				{
					return Play(_Name, _PlayType);
				}
			}
		}
		CDralaviaDebug.LogWarning("No such sound-prefab: " + _Name, CDralaviaLogType.eAudioManager);
		return false;
	}

	/// <summary>
	/// Every public Play path that starts a sound at once ends here. Only the first ducking sound,
	/// when the list grows to one entry, stamps the fade-out start, so later ones do not restart
	/// the ramp. Mutes are then refreshed on every instance.
	/// </summary>
	private bool Play(CCategorizedAudio ca, PlayType _PlayType, bool _Ducking)
	{
		ca.PlayType = _PlayType;
		ca.Play();
		
		if(_Ducking)
		{
			m_DuckingPrimaryAudios.Add(ca);
			if(m_DuckingPrimaryAudios.Count == 1)
			{
				m_DuckingFadeOutStartTime = Time.time;
			}
		}

		foreach(CCategorizedAudio eachAudio in m_CategorizedAudios.Values)
		{
			eachAudio.UpdateMute();
		}
		
		return true;
	}

	private GameObject SearchExistingGameObjects(string _Name)
	{
		CCategorizedAudio categorizedAudio;
		m_CategorizedAudios.TryGetValue(_Name, out categorizedAudio);
		if(categorizedAudio != null)
		{
			return categorizedAudio.gameObject;
		}
		return null;
	}
	
	/// <summary>
	/// Used when the prefab is cached but its instance is gone, for example after
	/// DestroyGameObject. It instantiates a fresh copy and registers it under the name.
	/// </summary>
	private GameObject SearchExistingPrefabs(string _Name)
	{
		// Sound Prefabs
		GameObject resultPrefab;
		if(m_AudioPrefabs.TryGetValue(_Name, out resultPrefab))
		{
			
			GameObject gameObject = (GameObject)(GameObject.Instantiate(resultPrefab));
			gameObject.name = _Name;
			gameObject.transform.parent = m_AudioPrefabsContainer.transform;
			m_CategorizedAudios.Add(_Name, gameObject.GetComponent<CCategorizedAudio>());
			return gameObject;
		}
		return null;
	}
	
	/// <summary>
	/// Loads from m_Settings.RuntimePrefabPath followed by the name. It renames the loaded asset,
	/// caches it, instantiates and Inits one copy, and registers both.
	/// </summary>
	private GameObject LoadAudioPrefabAndCreateGameObject(string _Name)
	{
		GameObject audioPrefab = (GameObject)(Resources.Load(m_Settings.RuntimePrefabPath + _Name));
		if(audioPrefab != null)
		{
			audioPrefab.name = _Name;
			m_AudioPrefabs.Add(_Name, audioPrefab);
			GameObject gameObject = (GameObject)(GameObject.Instantiate(audioPrefab));
			gameObject.transform.parent = m_AudioPrefabsContainer.transform;
			CCategorizedAudio categorizedAudio = gameObject.GetComponent<CCategorizedAudio>();
			categorizedAudio.Init();
			gameObject.name = _Name;
			m_CategorizedAudios.Add(_Name, categorizedAudio);
			return gameObject;
		}
		CDralaviaDebug.LogError("CAudioManager.LoadAudioPrefabAndCreateGameObject(...): Could not find CCategorizedAudio prefab with name: " + _Name, CDralaviaLogType.eAudioManager);
		return null;
	}
	
	/// <summary>
	/// Failed loads are not cached, so each call for a missing name retries Resources.Load and logs
	/// the error again.
	/// </summary>
	private CRandomAudio GetRandomAudio(string _Name)
	{
		CRandomAudio randomAudio = null;
		if(!m_RandomAudios.TryGetValue(_Name, out randomAudio))
		{
			randomAudio = LoadRandomAudioPrefab(_Name);
		}
		
		return randomAudio;
	}
	
	/// <summary>
	/// Stores the component of the prefab asset itself, not an instantiated copy.
	/// </summary>
	private CRandomAudio LoadRandomAudioPrefab(string _Name)
	{
		GameObject prefab = (GameObject)(Resources.Load(m_Settings.RuntimeRandomContainerPath + _Name));
		if(prefab != null)
		{
			CRandomAudio randomAudio = prefab.GetComponent<CRandomAudio>();
			randomAudio.name = _Name;
			m_RandomAudios.Add(_Name, randomAudio);
			return randomAudio;
		}
		CDralaviaDebug.LogError("CAudioManager.LoadRandomAudioPrefab(...): Could not find CRandomAudio prefab with name: " + _Name + " in directory: " + m_Settings.RuntimeRandomContainerPath, CDralaviaLogType.eAudioManager);
		return null;
	}
	
	/// <summary>
	/// Resolution order is: live instance, then cached prefab, then a fresh Resources load. Any
	/// caller that reaches this can create the sound as a side effect.
	/// </summary>
	private GameObject GetGameObject(string _Name)
	{
		GameObject gameObject = SearchExistingGameObjects(_Name);
		if(gameObject == null)
		{
			gameObject = SearchExistingPrefabs(_Name);
			if(gameObject == null)
			{
				gameObject = LoadAudioPrefabAndCreateGameObject(_Name);
			}
		}
		return gameObject;
	}
	
	// Random Container methods
	public bool PlayVariant(string _Name, PlayType _PlayType, float _Delay)
	{
		// Passes index -1 to CRandomAudio.Play. The parent overload always passes -1 as well.
		return PlayVariant(_Name, _PlayType, _Delay, -1);
	}

	public bool PlayVariant(string _Name, PlayType _PlayType, float _Delay, GameObject parent)
	{
		if(parent == null)
			return false;
		CRandomAudio randomAudio = GetRandomAudio(_Name);
		if(randomAudio!=null)
		{
			randomAudio.Play(-1, _PlayType, _Delay, parent);
			return true;
		}
		return false;
	}
	
	public bool PlayVariant(string _Name, PlayType _PlayType, float _Delay, int _Idx)
	{
		CRandomAudio randomAudio = GetRandomAudio(_Name);
		if(randomAudio != null)
		{
			randomAudio.Play(_Idx, _PlayType, _Delay);
			return true;
		}
		return false;
	}

	public void StopAndCancelCallback(string _Name)
	{
		Stop(_Name, true, true);	
	}

	public void Stop(string _Name)
	{
		Stop(_Name, true, false);
	}

	public void Stop(string _Name, bool _DoWarn)
	{
		Stop (_Name, _DoWarn, false);
	}

	/// <summary>
	/// GetCategorizedAudio loads or instantiates the sound if needed, so stopping a name not yet
	/// used creates it. The warning only appears when that resolution fails.
	/// </summary>
	public void Stop(string _Name, bool _DoWarn, bool _bCancelCallback)
	{
		CCategorizedAudio ca = GetCategorizedAudio(_Name);
		if(ca != null)
		{
			if(_bCancelCallback)
			{
				ca.Action = null;
				ca.ActionParams = null;
			}
			ca.Stop();
			return;
		}
		if(_DoWarn)
		{
			CDralaviaDebug.LogWarning("CAudioManager.Stop(...): Did not find sound with name: " + _Name, CDralaviaLogType.eAudioManager);
		}
	}
	
	/// <summary>
	/// Matches by substring on the names of existing instances. "Step" also stops "FootStep2" and
	/// any other name containing it.
	/// </summary>
	public void StopVariant(string _Name)
	{
		foreach(KeyValuePair<string, CCategorizedAudio> ca in m_CategorizedAudios)
		{
			if (ca.Key.Contains(_Name)) {
				if(ca.Value != null) {
					ca.Value.Stop();
				}				
			}
		}
	}

	/// <summary>
	/// Calls AudioSource.Stop directly rather than the instance's Stop.
	/// </summary>
	public void StopAll()
	{
		foreach(CCategorizedAudio ca in m_CategorizedAudios.Values)
		{
			ca.AudioSource.Stop();
		}
	}
	
	/// <summary>
	/// Matches are gathered first so the dictionary is not enumerated while Stop runs.
	/// </summary>
	public void StopAllCategory(AudioCategory audioCategory)
	{
		List<CCategorizedAudio> audioCategories = new List<CCategorizedAudio>();
		foreach(CCategorizedAudio ca in m_CategorizedAudios.Values)
		{
			if(ca.m_AudioCategory == audioCategory)
			{
				audioCategories.Add(ca);
			}
		}
		
		foreach(CCategorizedAudio ca in audioCategories)
		{
			ca.Stop();
		}
	}
	
	/// <summary>
	/// Unlike StopAllCategory, it clears m_KeepGameObject, m_KeepPrefab and NotYetPlayed before
	/// each Stop.
	/// </summary>
	public void StopAndClearCategory(AudioCategory audioCategory)
	{
		List<CCategorizedAudio> audioCategories = new List<CCategorizedAudio>();
		foreach(CCategorizedAudio ca in m_CategorizedAudios.Values)
		{
			if(ca.m_AudioCategory == audioCategory)
			{
				audioCategories.Add(ca);
			}
		}
		
		foreach(CCategorizedAudio ca in audioCategories)
		{
			ca.m_KeepGameObject = false;
			ca.m_KeepPrefab = false;
			ca.NotYetPlayed = false;
			ca.Stop();
		}
	}

	public void StopAndClearAll()
	{
		// Values are copied into a list first so Stop never runs during enumeration of the
		// dictionary.
		List<CCategorizedAudio> audioCategories = new List<CCategorizedAudio>(m_CategorizedAudios.Values);
		foreach(CCategorizedAudio ca in audioCategories)
		{
			ca.m_KeepGameObject = false;
			ca.m_KeepPrefab = false;
			ca.NotYetPlayed = false;
			ca.Stop();
		}
	}

	/// <summary>
	/// The result is the category volume times the ducking multiplier for ducked categories. Volume
	/// 0.8 with multiplier 0.4 gives 0.32; other categories get the raw volume.
	/// </summary>
	public float GetCategoryVolume(AudioCategory audioCategory)
	{
		float duckValue = 1.0f;

		foreach(AudioCategory eachCategory in m_DuckingCategories)
		{
			if(eachCategory == audioCategory)
			{
				duckValue = m_DuckingCurrentMultiplier;
			}
		}

		return  m_CategoryVolumes[(int)audioCategory] * duckValue;
	}
	
	/// <summary>
	/// Clamps to 0 to 1, snapping anything below 0.01 to 0.0. So 0.005 and -2 become 0 and 1.3
	/// becomes 1. Only instances of this category are refreshed.
	/// </summary>
	public void SetCategoryVolume(AudioCategory audioCategory, float categoryVolume)
	{
		if(categoryVolume < 0.01f) // set it to 0.0f and NOT OFF.
		{
			categoryVolume = 0.0f;	
		}
		else if(categoryVolume > 1.0f)
		{
			categoryVolume = 1.0f;	
		}
		
		
		m_CategoryVolumes[(int)audioCategory] = categoryVolume;
		foreach(CCategorizedAudio ca in m_CategorizedAudios.Values)
		{
			if(ca.m_AudioCategory == audioCategory)
			{
				ca.UpdateVolume();
			}
		}
	}
	
	public bool GetCategoryMute(AudioCategory audioCategory)
	{
		return m_CategoryMutes[(int)audioCategory];
	}
	
	public void SetCategoryMute(AudioCategory _AudioCategory, bool _Mute)
	{
		m_CategoryMutes[(int)_AudioCategory] = _Mute;
		foreach(CCategorizedAudio ca in m_CategorizedAudios.Values)
		{
			if(ca.m_AudioCategory == _AudioCategory)
			{
				ca.UpdateMute();
			}
		}
	}
	
	public void ToggleCategoryMute(AudioCategory audioCategory)
	{
		SetCategoryMute(audioCategory, !m_CategoryMutes[(int)audioCategory]);
	}
	
	/// <summary>
	/// Overwrites every category's mute, then refreshes all instances, not just those of one
	/// category.
	/// </summary>
	public void SetMuteAllCategories(bool _Mute)
	{
		for (int i = 0; i < m_CategoryMutes.Length; i++)
		{
			m_CategoryMutes[i] = _Mute;
		}
		
		foreach(CCategorizedAudio ca in m_CategorizedAudios.Values)
		{
			ca.UpdateMute();
		}
	}

	/// <summary>
	/// The keep flag is cleared even when Fade only warns because the source is not playing.
	/// </summary>
	public void FadeOutAndDestroyGameObject(string _Name, float _FadeDuration)
	{
		CCategorizedAudio ca = GetCategorizedAudio(_Name);
		if(ca != null)
		{
			Fade(ca, _FadeDuration, FadeType.OUT);
			if(ca != null) // here the ca can be deleted after the fadeOut( so if the gameobject is destroyed after the abowe call) 
				ca.m_KeepGameObject = false;
		}
	}

	public void FadeOutAndDestroyGameObjectAndPrefab(string _Name, float _FadeDuration)
	{
		CCategorizedAudio ca = GetCategorizedAudio(_Name);
		if(ca != null)
		{
			Fade(ca, _FadeDuration, FadeType.OUT);
			if(ca != null) // here the ca can be deleted after the fadeOut( so if the gameobject is destroyed after the abowe call) 
			{
				ca.m_KeepGameObject = false;
				ca.m_KeepPrefab = false;
			}
		}
	}
	
	public CCategorizedAudio GetCategorizedAudio(string _Name)
	{
		GameObject go = GetGameObject(_Name);
		if(go != null)
		{
			CCategorizedAudio ca = go.GetComponent<CCategorizedAudio>();
			return ca;
		}
		return null;
	}

	/// <summary>
	/// The fade speed is the reciprocal of the duration: 2 s gives +0.5 per second from 0 for IN,
	/// or -0.5 from 1 for OUT. A zero duration gives an infinite float speed. Other FadeType values
	/// only set FadingType.
	/// </summary>
	public void Fade(CCategorizedAudio _CategorizedAudio, float _FadeDuration, FadeType _FadeType)
	{
		if(_CategorizedAudio == null)
			return;
		if(!_CategorizedAudio.AudioSource.isPlaying)
		{
			CDralaviaDebug.LogWarning("CAudioManager.Fade: Cannot fade AudioSource with name: " + _CategorizedAudio.name + "Cause: AudioSource is not playing, muted or volume is 0.", CDralaviaLogType.eAudioManager);
			return;
		}
		_CategorizedAudio.FadingType = _FadeType;
		if(_FadeType == FadeType.IN)
		{
			_CategorizedAudio.FadeValue = 0.0f;
			_CategorizedAudio.FadeSpeedPerSecond = 1.0f/_FadeDuration;
		}
		else if(_FadeType == FadeType.OUT)
		{
			_CategorizedAudio.FadeValue = 1.0f;
			_CategorizedAudio.FadeSpeedPerSecond = -1.0f/_FadeDuration;
		}
	}
	
	public void Fade(string _Name, float _FadeDuration, FadeType _FadeType)
	{
		GameObject gameObject = GetGameObject(_Name);
		if(gameObject != null)
		{
			CCategorizedAudio ca = gameObject.GetComponent<CCategorizedAudio>();
			if(ca != null)
			{
				Fade(ca, _FadeDuration, _FadeType);
				return;
			}
		}
		CDralaviaDebug.LogWarning("Fade(...) no such sound: " + _Name, CDralaviaLogType.eAudioManager);
	}

	/// <summary>
	/// The cached prefab is kept, so the next play of this name instantiates a fresh copy from it.
	/// </summary>
	public void DestroyGameObject(string _Name)
	{
		CCategorizedAudio categorizedAudio = null;
		if(m_CategorizedAudios.TryGetValue(_Name, out categorizedAudio))
		{
			GameObject.Destroy(categorizedAudio.gameObject);
			m_CategorizedAudios.Remove(_Name);
		}
		else
		{
			CDralaviaDebug.LogWarning("CAudioManager.DestroyGameObject(...) no gameobject with given name: " + _Name, CDralaviaLogType.eAudioManager);
		}
		
	}
	
	/// <summary>
	/// Removes only the cache entry; any live instance stays. A later request without an instance
	/// reloads the prefab from Resources.
	/// </summary>
	public void DestroyPrefab(string _Name)
	{
		GameObject audioPrefab = null;
		if(m_AudioPrefabs.TryGetValue(_Name, out audioPrefab))
		{
			m_AudioPrefabs.Remove(_Name);
		}
		else
		{
			CDralaviaDebug.LogWarning("CAudioManager.DestroyPrefab(...) no prefab-gameobject with given name: " + _Name, CDralaviaLogType.eAudioManager);
		}
	}

	/// <summary>
	/// Ticks every instance first, then advances ducking using Time.time, not the elapsed argument.
	/// </summary>
	protected override void OnUpdateManager (float aTimeElapsed)
	{
		base.OnUpdateManager (aTimeElapsed);
		
		// Workaround to avoid a modified iterator exception here. 
		CCategorizedAudio[] categorizedAudios = new CCategorizedAudio[m_CategorizedAudios.Count];
		m_CategorizedAudios.Values.CopyTo(categorizedAudios, 0);
		foreach(CCategorizedAudio ca in categorizedAudios)
		{
			ca.UpdateAudio(aTimeElapsed);
		}

		// Update Ducking
		{
			// Dead or finished ducking sounds are collected first and removed after the loop,
			// because the list cannot change during foreach.
			List<CCategorizedAudio> toRemove = new List<CCategorizedAudio>();

			foreach(CCategorizedAudio primaryAudio in m_DuckingPrimaryAudios)
			{
				if(primaryAudio.AudioSource == null || !primaryAudio.AudioSource.isPlaying)
				{
					toRemove.Add(primaryAudio);

					if(primaryAudio.AudioSource == null)
					{
						CDralaviaDebug.LogWarning("Update Ducking: AudioSource null", CDralaviaLogType.eAudioManager);
					}
				}
			}

			foreach(CCategorizedAudio audioToRemove in toRemove)
			{
				m_DuckingPrimaryAudios.Remove(audioToRemove);
			}

			// The fade-in clock starts only on the frame that removes the last ducking sound.
			if(toRemove.Count > 0 && m_DuckingPrimaryAudios.Count == 0)
			{
				m_DuckingFadeInStartTime = Time.time;
			}

			if(m_DuckingPrimaryAudios.Count == 0)
			{
				float fadeInElapsed = Time.time - m_DuckingFadeInStartTime;
				
				// Update Ducking-Falloff
				if(fadeInElapsed <= m_DuckingFadeInTime ||
				   m_DuckingCurrentMultiplier != 1.0f)
				{
					// Floor 0.4 and fade-in time 0.5: at 0.25 s, 0.4 + 0.6 / 0.5 × 0.25 = 0.7,
					// capped at 1.0. The != 1.0 test keeps updating until 1.0 is reached even if
					// the ramp time has passed.
					m_DuckingCurrentMultiplier = Mathf.Min(1.0f, (m_DuckingVolume + (1.0f - m_DuckingVolume) / m_DuckingFadeInTime * fadeInElapsed));
					foreach(CCategorizedAudio audio in m_CategorizedAudios.Values)
					{
						audio.UpdateVolume();
					}
				}
			}
			else
			{
				float fadeOutElapsed = Time.time - m_DuckingFadeOutStartTime;
				// Update Ducking-Falloff
				if(fadeOutElapsed <= m_DuckingFadeOutTime ||
				   m_DuckingCurrentMultiplier != m_DuckingVolume)
				{
					// Floor 0.4 and fade-out time 0.2: at 0.1 s, 1 − 0.6 / 0.2 × 0.1 = 0.7, held
					// at no less than 0.4. Every instance's volume is refreshed, not only ducked
					// categories.
					m_DuckingCurrentMultiplier = Mathf.Max(m_DuckingVolume, 1.0f - (1.0f - m_DuckingVolume) / m_DuckingFadeOutTime * fadeOutElapsed);
					
					foreach(CCategorizedAudio audio in m_CategorizedAudios.Values)
					{
						audio.UpdateVolume();
					}
				}
			}
		}
	}
}
