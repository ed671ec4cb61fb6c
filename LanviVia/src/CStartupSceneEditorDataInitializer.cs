using UnityEngine;

/// <summary>
/// Runs in the editor too, so data is rebuilt only when CDralaviaAppInfo reports the editor.
/// </summary>
[ExecuteInEditMode] 
public class CStartupSceneEditorDataInitializer : MonoBehaviour {
	// Use this for initialization
	public void Start () {
		if (CDralaviaAppInfo.IsInEditor())
		{
			CBaseDataHandler.RebuildData();
		}
	}
}
