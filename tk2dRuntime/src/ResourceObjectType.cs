/*
 * Resource object kinds, from ReloadShine (0) to ShootLine (6).
 */
using UnityEngine;

public enum ResourceObjectType
{
	ReloadShine = 0,
	SmokeLow,
	SmokeHigh,
	TargetDevice,
	Explosion,
	BulletCannonball,
	ShootLine
}
