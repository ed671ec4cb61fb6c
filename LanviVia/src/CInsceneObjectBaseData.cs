using System;
using UnityEngine;

/// <summary>
/// Placement of a dialog text or character: the in-scene object by uid, its alignment and its
/// position.
/// </summary>
[Serializable]
public class CInsceneObjectBaseData
{
	public enum eDirH
	{
		LEFT,
		RIGHT
	}

	public enum eDirV
	{
		TOP,
		BOTTOM
	}

	public int m_iObjectUID = -1;
	public eDirH m_eDirH = eDirH.LEFT;
	public eDirV m_eDirV = eDirV.TOP;
	public Vector3 m_vObjectPos = Vector3.zero;
}
