// Stand-in for 2D Toolkit: a font asset (its material and line height).
using UnityEngine;

public class tk2dFontData : MonoBehaviour
{
	public Material material;
	public float lineHeight = 32.0f;
}
