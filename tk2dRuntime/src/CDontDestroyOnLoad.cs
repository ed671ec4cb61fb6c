using UnityEngine;

/// <summary>
/// Keeps its object when another scene is loaded.
/// </summary>
public class CDontDestroyOnLoad : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
