using System.Collections.Generic;

/// <summary>
/// Sends numbered events from one source to its listeners, in the order they were added. It sits
/// beside IDralaviaEventListener, which its callers in 001 know from this part.
/// </summary>
public class CDralaviaEventDispatcher
{
	private object m_Source;
	private List<IDralaviaEventListener> m_Listeners = new List<IDralaviaEventListener>();

	public CDralaviaEventDispatcher(object aSource)
	{
		m_Source = aSource;
	}

	/// <summary>
	/// A listener already added is not added twice.
	/// </summary>
	public void AddDralaviaEventListener(IDralaviaEventListener aEventListener)
	{
		if (!m_Listeners.Contains(aEventListener))
			m_Listeners.Add(aEventListener);
	}

	public void RemoveDralaviaEventListener(IDralaviaEventListener aEventListener)
	{
		m_Listeners.Remove(aEventListener);
	}

	public void DispatchDralaviaEvent(int aEventId)
	{
		DispatchDralaviaEvent(aEventId, null);
	}

	/// <summary>
	/// Calls each listener's OnDralaviaEvent(source, id, data). Listeners may add or remove
	/// listeners meanwhile; that takes effect from the next event.
	/// </summary>
	public void DispatchDralaviaEvent(int aEventId, object aEventData)
	{
		foreach (IDralaviaEventListener listener in m_Listeners.ToArray())
			listener.OnDralaviaEvent(m_Source, aEventId, aEventData);
	}
}
