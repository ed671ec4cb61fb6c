/*
 * The two player slots, Player1 (0) and Player2 (1).
 */
using UnityEngine;

public enum PlayerType
{
	Player1,
	Player2
}
