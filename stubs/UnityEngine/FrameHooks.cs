// Stand-in for the Unity engine: the points where the frame loop hands over to input, physics and rendering.
namespace UnityEngine
{
	internal static class FrameHooks
	{
		// after Time advanced, before Start/Update: take the device state the host fed for this frame
		internal static void BeginFrame() { Input.BeginFrame(); DeviceEvents.Awaken(); }
		// before Update: trigger overlaps (OnTriggerEnter...) and mouse messages (OnMouseDown/Over/Drag/Up) on colliders
		internal static void BeforeUpdate() { DeviceEvents.Triggers(); DeviceEvents.Mouse(); }
		// after LateUpdate: renderer visibility against the cameras (OnBecameVisible/Invisible)
		internal static void AfterLateUpdate() { DeviceEvents.Visibility(); }
		// last in the frame: clear the per-frame input edges (GetMouseButtonDown/Up, GetKeyDown/Up)
		internal static void EndFrame() { Input.EndFrame(); }
	}
}
