using System;
using UnityEngine;

[Serializable]
public class CQuestTaskSwitchLocation : CQuestTaskBase
{
	/* member vars */
	[SerializeField]
	private string m_szLocation = "";

	/* public funcs */
	public string Location
	{
		set { m_szLocation = value; }
		get { return m_szLocation; }
	}
	
	/// <summary>
	/// Also finishes when the location is empty, so the step never blocks.
	/// </summary>
	public override bool TraceFinished()
	{
		// nothing to switch to
		if(String.IsNullOrEmpty(m_szLocation))
			m_bFinished = true;
		
		// finished once the location is the current one
		if(LanviVia.CLocationManager.Instance.IsCurLocation(m_szLocation))
			m_bFinished = true;

		return IsFinished;
	}
	
	public override void StartTask()
	{
		base.StartTask();
		
		if(String.IsNullOrEmpty(m_szLocation))
			return;
		
		// Only switches when needed; the switch itself is done by the location manager.
		if(!LanviVia.CLocationManager.Instance.IsCurLocation(m_szLocation))
			LanviVia.CLocationManager.Instance.HandleLocationSwitch(m_szLocation);
	}
}
