// Stand-in for the KGF debug console package: its on-screen console, which is not in any scene
// here, so itsInstance stays null.
public class KGFDebugGUI
{
	public class KGFDataModuleGUILogger
	{
		public bool itsVisible;
	}

	public static KGFDebugGUI itsInstance;

	public KGFDataModuleGUILogger itsDataModuleGUILogger = new KGFDataModuleGUILogger();
}
