/*
 * Each frame turns this object toward the camera, rotating around Y only.
 */
using UnityEngine;

public partial class LookAtCameraYRotationOnly : MonoBehaviour 
{
	void Update()
	{
		Vector3 dir = (cameraToLookAt.transform.position - transform.position);
		// Keeping only the height difference makes the look target level with this object, so no
		// tilt.
		dir.x = dir.z = 0;

		transform.LookAt(cameraToLookAt.transform.position - dir);
	}

}
