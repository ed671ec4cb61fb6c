/*
 * Serializable per-glyph quad, UV and advance data, plus kerning pairs that change the spacing
 * between two characters.
 */
using System;

using UnityEngine;


[System.Serializable]
public class tk2dFontChar {
	public Vector3 p0;
	public Vector3 p1;
	
	public Vector3 uv0;
	public Vector3 uv1;
	
	public bool flipped;
	public Vector2[] gradientUv;
	
	public float advance;
	public int channel;
}

[System.Serializable]
public class tk2dFontKerning {
	public int c0;
	public int c1;
	public float amount;
}
