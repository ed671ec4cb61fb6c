/*
 * Adds an integer productId field to an otherwise unchanged GUI button.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CGuiProductButton : CGuiButton
{
	public int productId;
}
