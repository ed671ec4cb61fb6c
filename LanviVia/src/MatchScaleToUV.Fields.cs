/*
 * Declares the public Transform field ParentScale of the partial MatchScaleToUV class.
 */
using UnityEngine;

public partial class MatchScaleToUV
{
	public Transform ParentScale;
}
