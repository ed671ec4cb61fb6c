using System.Collections.Generic;

/// <summary>
/// Updates the GUI screens that belong to no logic (scene name "#NONE#").
/// </summary>
public class CScreenManager : CDralaviaManagerBase
{
	private static CScreenManager s_Instance;

	public static CScreenManager Instance
	{
		get { return s_Instance; }
	}

	private List<CGuiScreen> m_Screens = new List<CGuiScreen>();

	protected override void OnAddManager()
	{
		s_Instance = this;
	}

	protected override void OnRemoveManager()
	{
		s_Instance = null;
	}

	protected override void OnUpdateManager(float aTimeElapsed)
	{
		// destroyed screens drop out
		m_Screens.RemoveAll(screen => screen == null);

		CGuiScreen[] screens = m_Screens.ToArray();
		foreach (CGuiScreen screen in screens)
		{
			screen.ScreenUpdate();
		}
		foreach (CGuiScreen screen in screens)
		{
			screen.ScreenPostUpdate();
		}
	}

	public void AddScreen(CGuiScreen _Screen)
	{
		if (!m_Screens.Contains(_Screen))
		{
			m_Screens.Add(_Screen);
		}
	}
}
