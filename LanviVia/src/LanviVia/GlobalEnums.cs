/*
 * Shared enums for directions, game and menu states, riddle item types and stones; only eITEM_TYPE
 * pins explicit numbers to its members.
 */
namespace LanviVia {
    public enum Direction
    {
        HORIZONTAL,
        VERTICAL
    }

    public enum EDir
    {
        RIGHT,
        UP,
        DIR
    }

    public enum EGameState
    {
        NONE,
        MENU,
        GAME,
        MINIGAME,
        CREATEMENU,
        CREATEGAME,
        CREATEMINIGAME
    }

    public enum EMenu
    {
        NONE,
        TITLE,
        MAIN,
        SETTINGS,
        CREDITS,
        NEWGAME,
        CONTINUEGAME,
        ICONSELECT,
		ADVERTISEMENT
    }

	/// <summary>
	/// BIG_RED__FLAG is the value the move riddle slot handler treats as the empty gap.
	/// </summary>
	public enum eITEM_TYPE
	{
		BIG_RED__FLAG = 0,
		SMALL_RED__RUNNER = 1,
		BIG_BLUE__BALL = 2,
		BIG_GREEN__GOAL = 3,
		SMALL_GREEN__SCORER = 4
	}

	public enum eSTONE
	{
		STONE1,
		STONE2,
		STONE3,
		STONE4,
		STONE5,
		STONE6
	}

}
