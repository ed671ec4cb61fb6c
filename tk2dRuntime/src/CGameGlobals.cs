/// <summary>
/// Game-wide tuning values beside the framework's CGlobalsBase.
/// </summary>
public class CGameGlobals : CGlobalsBase
{
	/// <summary>
	/// Performance index of a device reaching the reference 30 fps: full effect quality.
	/// </summary>
	public const float PerformanceIndexRef = 1.0f;

	/// <summary>
	/// At or below this index (15 fps) effects run at their lowest quality.
	/// </summary>
	public const float PerformanceIndexMin = 0.5f;

	/// <summary>
	/// Factor from device tilt to the parallax scroll value.
	/// </summary>
	public const float InputAccelerationScrollCalcFaktor = 1.0f;

	/// <summary>
	/// Sprite pixels per world unit.
	/// </summary>
	public const float pixelPerUnit = 32.0f;
}
