/*
 * Keeps a serialized list of sound prefab names and plays, picks or stops them through
 * CAudioManager.Instance. PlayRandom chooses an index and delegates to Play. Play replaces an
 * out-of-range index with a random one, logs the name and then plays it. Stop stops every listed
 * name.
 */
using UnityEngine;
using System.Collections.Generic;

public class CRandomAudio:MonoBehaviour
{
	[SerializeField]
	private List<string> m_SoundPrefabNames = new List<string>();
	
	public void         PlayRandom(PlayType _PlayType, float _Delay)
	{
		// With an empty list, nothing is played.
		if(m_SoundPrefabNames.Count <=0)
		{
			return;	
		}
		
		if(m_SoundPrefabNames.Count == 1)
		{
			Play(0, _PlayType, _Delay);
			return;
		}
		
		// For integers the upper bound is exclusive, so the index falls in 0 to Count-1.
		Play(Random.RandomRange(0, m_SoundPrefabNames.Count), _PlayType, _Delay);
	}
	
	public string        GetRandomAudio()
	{
		if(m_SoundPrefabNames.Count <=0)
		{
			// Returns null for an empty list, so callers must check before using the name.
			return null;	
		}
		
		int num = 0;
		if(m_SoundPrefabNames.Count > 1)
		{
			num = Random.RandomRange(0, m_SoundPrefabNames.Count);
		}
		
		return m_SoundPrefabNames[num];
	}
	
	public void			Play(int _Idx, PlayType _PlayType, float _Delay)
	{
		int idx = _Idx;
		// An index outside the list, such as -1, selects a random entry instead.
		if(idx < 0 || idx >= m_SoundPrefabNames.Count)
		{
			idx = Random.Range(0, m_SoundPrefabNames.Count);	
		}
		CDralaviaDebug.LogWarning("Playing Random audio: " + m_SoundPrefabNames[idx] + " NumElements: " + m_SoundPrefabNames.Count);
		CAudioManager.Instance.Play(m_SoundPrefabNames[idx], _PlayType, _Delay );
	}
	
	public void			Play( int _Idx, PlayType _PlayType, float _Delay, GameObject parent )
	{
        // A null parent returns silently without playing anything.
        if (parent == null)
        {
            return;
        }
		
		int idx = _Idx;
        if (idx < 0 || idx >= m_SoundPrefabNames.Count)
        {
            idx = Random.Range(0, m_SoundPrefabNames.Count);
        }
        CDralaviaDebug.LogWarning("Playing Random audio: " + m_SoundPrefabNames[idx] + " NumElements: " + m_SoundPrefabNames.Count);
		CAudioManager.Instance.Play( m_SoundPrefabNames[ idx ], _PlayType, _Delay, parent );
	}
	
	public void			Stop()
	{
		foreach(string audioName in m_SoundPrefabNames)
		{
			CAudioManager.Instance.Stop(audioName);	
		}
	}
	
	public List<string> SoundPrefabNames
	{
		get{ return m_SoundPrefabNames; }
		// The setter stores the caller's list itself, so later changes to that list affect
		// playback.
		set{ m_SoundPrefabNames = value;}
	}	
	
}
