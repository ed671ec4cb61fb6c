namespace Dralavia.IO
{
	/// <summary>
	/// Reference point of Stream.Seek.
	/// </summary>
	public enum SeekOrigin
	{
		Begin,
		Current,
		End
	}
}
