/*
 * Declares the public camera field of the partial LookAtCameraYRotationOnly class.
 */
using UnityEngine;

public partial class LookAtCameraYRotationOnly
{
	public Camera cameraToLookAt;
}
