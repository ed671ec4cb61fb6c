/*
 * Filter contract that returns whether a given button is allowed.
 */
using UnityEngine;

public interface IGuiButtonFilter
{
	bool ButtonAllowed(CGuiButton _Button);
}
