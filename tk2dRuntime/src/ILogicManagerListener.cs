/// <summary>
/// Listener called with a CLogic on each action, update and post-update.
/// </summary>
public interface ILogicManagerListener
{
	void OnLogicAction(CLogic _Logic, CLogicManager.EAction _Action);
	void OnLogicUpdate(CLogic _Logic);
	void OnLogicPostUpdate(CLogic _Logic);
}
