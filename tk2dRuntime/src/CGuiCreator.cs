using UnityEngine;

/// <summary>
/// Builds GUI objects in code, for screens that come from no scene (the error screen).
/// </summary>
public static class CGuiCreator
{
	/// <summary>
	/// An orthographic GUI camera with a CGuiScreen and an empty child element "GuiNull" to hang
	/// elements on. The screen belongs to no scene ("#NONE#"): the logic that creates it adds it
	/// itself.
	/// </summary>
	public static GameObject CreateGuiScreen(GameObject _Parent)
	{
		GameObject screenObject = new GameObject("GuiScreen");
		if (_Parent != null)
		{
			screenObject.transform.parent = _Parent.transform;
		}
		screenObject.transform.localPosition = new Vector3(0.0f, 0.0f, -500.0f);

		Camera camera = screenObject.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = CGlobalsBase.GUIOrthoSize;
		camera.depth = CGlobalsBase.LayoutCameraDepthDefault;

		CGuiScreen screen = screenObject.AddComponent<CGuiScreen>();
		screen.SceneName = "#NONE#";

		GameObject guiNull = new GameObject("GuiNull");
		guiNull.transform.parent = screenObject.transform;
		guiNull.transform.localPosition = new Vector3(0.0f, 0.0f, 500.0f);
		guiNull.AddComponent<CGuiElement>();

		return screenObject;
	}

	/// <summary>
	/// A text box with its text mesh and renderer.
	/// </summary>
	public static GameObject CreateGuiTextBox(GameObject _Parent)
	{
		GameObject textObject = new GameObject("GuiTextBox");
		if (_Parent != null)
		{
			textObject.transform.parent = _Parent.transform;
		}
		textObject.transform.localPosition = Vector3.zero;

		textObject.AddComponent<MeshFilter>();
		textObject.AddComponent<MeshRenderer>();
		tk2dTextMesh textMesh = textObject.AddComponent<tk2dTextMesh>();
		CGuiTextBox textBox = textObject.AddComponent<CGuiTextBox>();
		textBox.m_TextMesh = textMesh;

		return textObject;
	}
}
