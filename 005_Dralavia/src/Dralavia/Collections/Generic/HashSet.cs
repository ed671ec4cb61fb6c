namespace Dralavia.Collections.Generic
{
	/// <summary>
	/// Set of unique items; the library's name for the system hash set.
	/// </summary>
	public class HashSet<T> : System.Collections.Generic.HashSet<T>
	{
	}
}
