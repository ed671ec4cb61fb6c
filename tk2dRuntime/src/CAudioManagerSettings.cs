/*
 * Stores two editor-set asset paths and exposes each cut down to the part after its Resources
 * folder, computing it on first read and caching it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class CAudioManagerSettings : MonoBehaviour
{
	[SerializeField] private string m_PrefabPath = null;
	[SerializeField] private string m_RandomContainerPath = null;

	private string m_RuntimePrefabPath = string.Empty;
	private string m_RuntimeContainerPath = string.Empty;

	// properties

	public string PrefabPath
	{
		get { return m_PrefabPath; }
		set { m_PrefabPath = value; }
	}

	public string RandomContainerPath
	{
		get { return m_RandomContainerPath; }
		set { m_RandomContainerPath = value; }
	}

	// runtime
	public string RuntimePrefabPath
	{
		get
		{
			// Empty means not yet computed, so later changes to PrefabPath are not reflected once
			// a value is cached.
			if (m_RuntimePrefabPath == string.Empty)
			{
				m_RuntimePrefabPath = CreateRuntimePath(m_PrefabPath);
			}

			return m_RuntimePrefabPath;
		}
	}

	public string RuntimeRandomContainerPath
	{
		get
		{
			if (m_RuntimeContainerPath == string.Empty)
			{
				m_RuntimeContainerPath = CreateRuntimePath(m_RandomContainerPath);
			}

			return m_RuntimeContainerPath;
		}
	}

	private string CreateRuntimePath( string _RawPath )
	{
		string ret;

		// Cuts through the first "Resources/": "Assets/Resources/Audio/X" gives idx 7, so 17
		// characters go, leaving "Audio/X"; paths without it pass unchanged.
		int idx = _RawPath.IndexOf("Resources/");
		if (idx >= 0)
		{
			ret = _RawPath.Remove(0, idx+"Resources/".Length);
		}
		else
		{
			ret = _RawPath;
		}

		return ret;
	}

}
