using System;
using UnityEngine;

/// <summary>
/// One collect set of a collect task: the collect and the sub dialog played when it is complete,
/// both looked up by uid on first use.
/// </summary>
[Serializable]
public class CQuestTaskCollectData
{
	[SerializeField]
	private int m_iCollectUID = -1;
	[SerializeField]
	private int m_iDialogUID = -1;

	[NonSerialized]
	private CSceneCollect m_Collect = null;
	[NonSerialized]
	private CSceneDialog m_Dialog = null;

	[NonSerialized]
	public bool m_bAllCollected = false;
	[NonSerialized]
	public bool m_bSubDialogFinished = false;

	public CSceneCollect Collect
	{
		get
		{
			if (m_Collect == null)
			{
				m_Collect = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneCollect>(m_iCollectUID);
			}
			return m_Collect;
		}
	}

	public CSceneDialog Dialog
	{
		get
		{
			if (m_Dialog == null)
			{
				m_Dialog = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneDialog>(m_iDialogUID);
			}
			return m_Dialog;
		}
	}
}
