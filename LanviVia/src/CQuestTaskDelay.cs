using System;
using UnityEngine;

/// <summary>
/// Quest step that finishes after its number of seconds; the time counts from StartTask.
/// </summary>
[Serializable]
public class CQuestTaskDelay : CQuestTaskBase
{
	[SerializeField]
	public float m_fDelay = 1.0f;

	[NonSerialized]
	private float m_fElapsed = 0.0f;

	public override void StartTask()
	{
		base.StartTask();
		m_fElapsed = 0.0f;
	}

	public override void OnUpdateTask(float _fElapsedTime)
	{
		base.OnUpdateTask(_fElapsedTime);
		m_fElapsed += _fElapsedTime;
	}

	public override bool TraceFinished()
	{
		m_bFinished = m_fElapsed >= m_fDelay;
		return IsFinished;
	}
}
