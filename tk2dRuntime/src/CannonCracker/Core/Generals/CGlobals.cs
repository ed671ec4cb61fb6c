/*
 * Holds constant settings for the server location and script folder.
 */
namespace CannonCracker.Core.Generals
{
	public class CGlobals
	{
		// ServerURL設定
		public const string databaseURL = "http://192.168.0.21";

		// Script格納フォルダパス
		public const string scriptFolder = "/unity/";
	}
}
