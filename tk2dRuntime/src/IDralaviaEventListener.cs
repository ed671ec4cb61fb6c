/*
 * Callback contract taking a source, an integer event id and untyped event data.
 */
using UnityEngine;

public interface IDralaviaEventListener
{
	void	OnDralaviaEvent(object aSource, int aEventId, object aEventData);
}
