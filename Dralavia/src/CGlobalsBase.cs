using UnityEngine;

public class CGlobalsBase
{
	public const bool KGF_Debug_Console = true;

    public const bool KGF_Debug_AdminMenu = true;

	public const bool KGF_Debug_InstantLogin = false;
	
	// Pixel-based traget screen size, for placing fixed GUI elements such as Buttons
	public const int TargetScreenX = 1024;
	public const int TargetScreenY = 768;

	public const int SCREEN_DARKEN_TIMEOUT = 300;
	
	// Default orthographic size of the camera
	public const float TargetOrthoSize = 100.0f;
	public const float OrthoSizeNormal = 1.25f  * 100.0f;

	// Fix depth for game layer cameras.
	public const float CameraDepthGame = -5.0f;
	
	// These values apply to the current camera, which is always an orthographic one.
	// Desired visible height of GUI. Keep this small, to retain a high Z-Coordinate
	// for accurate placement of World GUI elements. 
	public const float GUIOrthoSize = 384.0f;
	
	public const float TargetPhysicsDepth = 0.5f;

	public const int MaxTextureSize = 2048;

	/// <summary>
	/// Layers 16 to 30 are lockable (15 layers). Slot index is layer minus 16, so layer 20 uses
	/// s_UsedLayers[4]. The last array entry is never used.
	/// </summary>
	private const int LayoutLayerFirst = 16;
	private const int LayoutLayerLast = 30;
	private static bool[] s_UsedLayers = new bool[16];
	
	public const float LayoutCameraDepthDefault = 20;

    public const string androidPublicKey = "YOUR_ANDROID_PUBLIC_KEY";
    public const string androidAppId = "YOUR_APP_ID";
    public const string paymentRCPackageNameTemplate = ".test1.rcpackage";
	
	public static int GetAndLockLayoutLayer()
	{
		for (int i = LayoutLayerFirst; i <= LayoutLayerLast; ++i)
		{
			if (s_UsedLayers[i - LayoutLayerFirst] == false)
			{
				s_UsedLayers[i - LayoutLayerFirst] = true;
				return i;
			}
		}
		
		CDralaviaDebug.LogError("No more layout layers available");
		// When all layers are locked, 31 is returned without being tracked. Freeing it later only
		// logs an error.
		return 31;
	}
	
	public static void FreeLockedLayoutLayer(int _Layer)
	{
		// Freeing an unlocked or out-of-range layer only logs and never throws.
		if (_Layer >= LayoutLayerFirst && _Layer <= LayoutLayerLast && s_UsedLayers[_Layer - LayoutLayerFirst] == true)
		{
			s_UsedLayers[_Layer - LayoutLayerFirst] = false;
		}
		else
		{
			CDralaviaDebug.LogError("Layout Layer " + _Layer + " is not locked at this time or an invalid layer!");
		}
	}	
	
	public static int ConvertLayerToMask( int _iLayer )
	{
		// Layer 16 gives 65536. Layer 31 gives int.MinValue.
		return 1 << _iLayer;
	}
}
