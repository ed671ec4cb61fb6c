/*
 * Single-method contract for objects that are called on a screen update.
 */
using UnityEngine;

public interface IScreenUpdateReceiver
{
	void ScreenUpdate();
}
