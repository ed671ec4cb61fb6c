// Stand-in for the KGF debug console package: its log, which keeps the entries its console window
// would list (the newest MaxEntries of them).
using System.Collections.Generic;

public static class KGFDebug
{
	public struct Entry
	{
		public KGFeDebugLevel Level;
		public string Message;
		public string Category;
	}

	public const int MaxEntries = 1000;

	/// <summary>
	/// The entries in the order they were added, oldest first.
	/// </summary>
	public static readonly List<Entry> itsEntries = new List<Entry>();

	public static void AddLogDelayed(KGFeDebugLevel theLevel, string theMessage, string theCategory)
	{
		if (itsEntries.Count >= MaxEntries)
			itsEntries.RemoveAt(0);
		itsEntries.Add(new Entry { Level = theLevel, Message = theMessage, Category = theCategory });
	}
}
