using UnityEngine;

/// <summary>
/// Developer overlay: a text showing the frame rate and the last output text, kept on the layer of
/// the topmost GUI screen so that its camera draws it.
/// </summary>
public class CDevManager : CDralaviaManagerBase
{
	private static CDevManager s_Instance;

	public static CDevManager Instance
	{
		get { return s_Instance; }
	}

	private tk2dTextMesh m_Text;
	private string m_OutputText = string.Empty;
	private float m_fFps;

	protected override void OnAddManager()
	{
		GameObject textObject = new GameObject("DevText");
		Object.DontDestroyOnLoad(textObject);
		m_Text = textObject.AddComponent<tk2dTextMesh>();
		s_Instance = this;
		UpdateFPSTextLayer();
	}

	protected override void OnRemoveManager()
	{
		if (m_Text != null)
		{
			Object.Destroy(m_Text.gameObject);
		}
		s_Instance = null;
	}

	protected override void OnUpdateManager(float aTimeElapsed)
	{
		if (aTimeElapsed > 0.0f)
		{
			m_fFps = 1.0f / aTimeElapsed;
		}
		if (m_Text != null)
		{
			m_Text.text = "FPS: " + m_fFps.ToString("0.0") + "\n" + m_OutputText;
			m_Text.Commit();
		}
	}

	/// <summary>
	/// Moves the overlay to the layer of the GUI screen whose camera is drawn last.
	/// </summary>
	public void UpdateFPSTextLayer()
	{
		if (m_Text == null)
		{
			return;
		}
		CGuiScreen topScreen = null;
		foreach (CGuiScreen screen in Object.FindObjectsOfType<CGuiScreen>())
		{
			if (screen.Layer != 0 && screen.GuiCamera != null &&
				(topScreen == null || screen.GuiCamera.depth >= topScreen.GuiCamera.depth))
			{
				topScreen = screen;
			}
		}
		if (topScreen != null)
		{
			m_Text.gameObject.layer = topScreen.Layer;
		}
	}

	public void ShowOutputText(string _Text)
	{
		m_OutputText = _Text;
	}
}
