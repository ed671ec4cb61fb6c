/*
 * Receives GUI events by name with a start flag, and button events with state.
 */
using UnityEngine;

public interface IGuiCallbackReceiver
{
	void OnGuiEvent(string _EventName, bool _bEventStart);
	void OnGuiButtonEvent(CGuiButton _Button, CStateObjects.EState _eState, string _EventIdentifier);
}
