/*
 * A quest task that starts a minigame and counts as finished once NotifyHit is called.
 */
using UnityEngine;
using LanviVia;

[System.Serializable]
public class CQuestTaskMinigame : CQuestTaskBase 
{
	[SerializeField]
	private int m_iMinigameId = -1;

	public override void OnSceneChanged()
	{
		base.OnSceneChanged();
	}

    public int MinigameId { get { return m_iMinigameId; } set { m_iMinigameId = value; } }

    public override bool TraceFinished()
	{
		return IsFinished;
	}

	public override void NotifyHit()
	{
		m_bFinished = true;
	}
	
	/// <summary>
	/// Ids 1 to 20 start a minigame whose state identifier is the id padded to two digits, so 7
	/// gives GameStateMG_07. Any other id, including the default -1, finishes the task at once.
	/// </summary>
	public override void StartTask()
	{
		base.StartTask();
		
		// switch!
		if(MinigameId >= 1 && MinigameId <= 20)
		{
			// set params
			CLogicMinigameBaseParams logicParams = new CLogicMinigameBaseParams();
			// WICHTIG
			logicParams.m_Identifier = string.Format("GameStateMG_{0:00}", MinigameId);
			
			CGameManager.Instance.GetHudBasic().ChangeMode(CGuiHUDBasic.eMODE.MODE_NONE, false);
			CGameManager.Instance.EnableCursor(true, true);
			if(CGameManager.Instance != null) CGameManager.Instance.SwitchGameState(EGameState.MINIGAME, logicParams);
			
		}
		else
		{
			m_bFinished = true;
		}
		
	}
}
