using UnityEngine;


[System.Serializable]
public class CSceneCamera : CSceneObject<Camera>
{

	// returns the camera logic script attached to the specified game object
	// may return null!
	public CScrollZoomCameraOrtho GetCamera()
	{
		// Null when no scene object is bound. The component may also be missing, in which case
		// null is returned too.
		if(GameObject == null)
			return null;
		
		return GameObject.GetComponent<CScrollZoomCameraOrtho>();
	}

	public Camera GetCameraUnityComponent()
	{
		if(GameObject == null)
			return null;
		
		return GameObject.GetComponent<Camera>();
	}
}
