/*
 * System options numbered from None (0) to Prototype (14).
 */
using UnityEngine;

public enum SystemOption
{
	None,
	Mainmenu,
	Options,
	Credits,
	Game,
	Titelscreen,
	Editor,
	Lists,
    HeadQuarter,
    LaborWorkshop,
	Quests,
	Map,
	MatchOverview,
	Shop,
	Prototype,
}
