/*
 * Declares the public Transform field ParentPosition of the partial MatchPosition class.
 */
using UnityEngine;

public partial class MatchPosition
{
	public Transform ParentPosition;
}
