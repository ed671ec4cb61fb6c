using System;

/// <summary>
/// Base for managers; the hooks do nothing unless a subclass overrides them.
/// </summary>
public class CDralaviaManagerBase 
{
    protected internal CDralaviaManagerBase()
	{
	}
    /// <summary>
    /// Logs when the object is finalized, which can help to trace lifetimes in the memory log.
    /// </summary>
    ~CDralaviaManagerBase()
    {
        CDralaviaDebug.Log("~" + ToString(), CDralaviaLogType.Memory);
    }
    

    protected internal virtual void OnAddManager() { }
    protected internal virtual void OnRemoveManager() { }
    protected internal virtual void OnUpdateManager(float aTimeElapsed) { }
	
	protected internal virtual void OnLateUpdateManager() { }

    protected internal virtual void OnNotifyLoadLevelAllowed() { }
	
	/// <summary>
	/// Called when application loses focus
	/// </summary>
	public virtual void OnResignActive() {}
	
	/// <summary>
	/// Called when application view gets focus
	/// </summary>
	public virtual void OnBecomeActive() {}
	
	/// <summary>
	/// Called when application quits
	/// </summary>
	public virtual void OnApplicationQuit() {}
	
	/// <summary>
	/// Called in editor when where the editor draws the scene. (OnDrawGizmos)
	/// </summary>
	public virtual void OnDrawGizmos() {}
	 
    
    /// <summary>
    /// The name of the manager.
    /// </summary>
    private string m_Name;

    public string Name
    {
        get
        {
            return m_Name;
        }
        set
        {
            m_Name = value;
        }
    }

	
	public Type m_EditorType;
}
