/*
 * Horizontal bar alignment with explicit values: left is 0, right 1.
 */
using UnityEngine;

public enum BarAlignment
{
    left = 0,
    right = 1
}
