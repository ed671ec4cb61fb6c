using UnityEngine;

/// <summary>
/// Lists a scene's particle effects by priority, so CSceneManager can scale them to the device's
/// performance. It hands itself to the scene manager while it lives.
/// </summary>
public class CSceneControl : MonoBehaviour
{
	[SerializeField]
	private GameObject[] m_LowPrioEffects = new GameObject[0];

	[SerializeField]
	private GameObject[] m_NormalPrioEffects = new GameObject[0];

	[SerializeField]
	private GameObject[] m_HighPrioEffects = new GameObject[0];

	public GameObject[] LowPrioEffects
	{
		get { return m_LowPrioEffects; }
	}

	public GameObject[] NormalPrioEffects
	{
		get { return m_NormalPrioEffects; }
	}

	public GameObject[] HighPrioEffects
	{
		get { return m_HighPrioEffects; }
	}

	void Start()
	{
		if (CSceneManager.Instance != null)
		{
			CSceneManager.Instance.SceneControl = this;
		}
	}

	void OnDestroy()
	{
		if (CSceneManager.Instance != null && CSceneManager.Instance.SceneControl == this)
		{
			CSceneManager.Instance.SceneControl = null;
		}
	}
}
