/*
 * Smoke kinds with implicit values: Low is 0, High 1.
 */
using UnityEngine;

public enum SmokeType
{
	Low,
	High
}
