/*
 * Switch direction: next is 0, prev is 1.
 */
using UnityEngine;

public enum SwitchType
{
	next = 0,
	prev
}
