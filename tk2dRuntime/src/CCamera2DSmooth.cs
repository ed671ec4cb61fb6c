using UnityEngine;

/// <summary>
/// 2D camera that glides to its target instead of jumping.
/// </summary>
public class CCamera2DSmooth : CCamera2D
{
	/// <summary>
	/// Share of the remaining way covered per second.
	/// </summary>
	[SerializeField]
	private float m_fSmoothFactor = 10.0f;

	protected override void MoveToTarget()
	{
		m_vPosition = Vector2.Lerp(m_vPosition, PositionTargetValue, Mathf.Clamp01(Time.deltaTime * m_fSmoothFactor));
	}
}
