/*
 * Playback modes Once, Loop, Complete and KeepCurrent, implicitly numbered 0 to 3.
 */
using UnityEngine;

public enum PlayType
{
    Once,
    Loop,
    Complete,
    KeepCurrent
}
