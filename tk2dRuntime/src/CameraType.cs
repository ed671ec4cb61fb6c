using UnityEngine;

/// <summary>
/// The camera follows the player along one axis.
/// </summary>
public enum CameraType
{
    /// <summary>
    /// Camera will follow the vertical movement of the player
    /// </summary>
    Vertical = 0,

    /// <summary>
    /// camera will follow the horizontal movement of the player
    /// </summary>
    Horizontal = 1
}
