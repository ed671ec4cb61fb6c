using System;

/// <summary>
/// In-scene binding of a CInsceneEffectController. The effect is started or stopped only when its
/// enabled state changes, since the quest controller sets it every frame. While a fader or mover
/// is still fading out, the object stays active so it can finish.
/// </summary>
[Serializable]
public class CInsceneEffect : CBaseInsceneObject<CInsceneEffectController>
{
	[NonSerialized]
	private bool m_bEffectRunning = false;

	protected override void UpdateEnabled(bool _bEnabled)
	{
		if (_bEnabled)
		{
			base.UpdateEnabled(true);
		}

		if (Object != null && m_bEffectRunning != _bEnabled)
		{
			m_bEffectRunning = _bEnabled;
			if (_bEnabled)
				Object.StartEffect();
			else
				Object.StopEffect();
		}

		if (!_bEnabled)
		{
			if (CheckWaitingEffectFinished())
				base.UpdateEnabled(false);
			else
				SetCollisionEnabled(false);
		}
	}

	public bool CheckWaitingEffectFinished()
	{
		if (Object == null)
			return true;
		return Object.CheckWaitingEffectFinished();
	}
}
