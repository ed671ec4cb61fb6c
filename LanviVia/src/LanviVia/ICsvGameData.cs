namespace LanviVia
{
	/// <summary>
	/// Take numbers of the pause menu's voice, played as "Take_NS_%03d"; the take files are not
	/// part of the project.
	/// </summary>
	public interface ICsvGameData
	{
		public enum SOUNDTAKE
		{
			GAME_EXIT,
			GAME_RESTART
		}
	}
}
