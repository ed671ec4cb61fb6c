/*
 * Button states numbered from normal (0); end, the last, is 3.
 */
using UnityEngine;

public enum ButtonState
{
    normal = 0,
    hover,
    active,
    end
}
