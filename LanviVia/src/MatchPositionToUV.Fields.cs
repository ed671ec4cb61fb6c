/*
 * Declares the public Transform field ParentPosition of the partial MatchPositionToUV class.
 */
using UnityEngine;

public partial class MatchPositionToUV
{
	public Transform ParentPosition;
}
