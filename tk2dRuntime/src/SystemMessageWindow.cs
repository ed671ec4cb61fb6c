/*
 * Ten system message window kinds, numbered from Win (0) to Matchmaking (9).
 */
using UnityEngine;

public enum SystemMessageWindow
{
	Win,
	Lose,
    Permission,
    Login,
    LevelUp,
    DailyBonus,
    PremiumMoneyBonus,
	Mail,
	Guild,
	Matchmaking
}
