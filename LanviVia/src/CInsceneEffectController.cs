/*
 * Drives one scene effect built from optional parts: a particle system, a visual object, a screen
 * fader, a night post-effect fader and an over-screen mover. It also drives two global switches:
 * flicker on the shared night fader instance and inverted mouse movement on the HUD cursor.
 * StartEffect switches on every assigned part, StopEffect reverses each step, and Awake puts the
 * parts into the stopped state at once. Callers poll CheckWaitingEffectFinished until the fading
 * and moving are over.
 */
using UnityEngine;
using System;

using LanviVia;

[System.Serializable]
public class CInsceneEffectController : MonoBehaviour 
{
	public ParticleSystem m_PartikelSystem = null;
	
	public GameObject m_EffectVis = null;
	public CScreenFader m_ScreenFader = null;
	public CPostEffectNightFader m_PostNightEffectFader = null;
	public COverScreenMover m_OverScreenMover = null;

	/// <summary>
	/// Passed to DoDarken and DoEnlight in StartEffect and StopEffect; Awake always passes true
	/// whatever this flag holds.
	/// </summary>
	public bool m_bEffectImmediately = false;
	/// <summary>
	/// Either flicker flag turns on flicker of the shared night fader, but only this one also turns
	/// on its thunder sounds.
	/// </summary>
	public bool m_bIsThunderFlickerEffect = false;

	public bool m_bIsSpecialFlickerEffect = false;

	public bool m_bDoInvertMouse = false;

	public void StartEffect()
	{
		if (m_PartikelSystem != null)
			m_PartikelSystem.Play(true);
		
		if (m_EffectVis != null && !m_EffectVis.activeSelf)
			m_EffectVis.SetActive(true);

		if (m_ScreenFader != null)
			m_ScreenFader.DoDarken(m_bEffectImmediately);

		if (m_PostNightEffectFader != null)
			m_PostNightEffectFader.DoDarken(m_bEffectImmediately);

		// This writes to the static CPostEffectNightFader instance, not to m_PostNightEffectFader,
		// so the change is global rather than local to this effect.
		if (m_bIsSpecialFlickerEffect || m_bIsThunderFlickerEffect)
		{
			if (CPostEffectNightFader.Instance != null)
			{
				CPostEffectNightFader.Instance.FlickerEnabled = true;
				CPostEffectNightFader.Instance.EnableThunderSounds = m_bIsThunderFlickerEffect;
			}
		}

		if (m_bDoInvertMouse && CGameManager.Instance != null && CGameManager.Instance.GetHudCursor() != null)
		{
			CGameManager.Instance.GetHudCursor().UseInvertMouseMove(true);
		}

		if (m_OverScreenMover)
			m_OverScreenMover.StartMoving();
	}

	public void StopEffect()
	{
		if (m_PartikelSystem != null)
			m_PartikelSystem.Stop();

		if (m_EffectVis != null && m_EffectVis.activeSelf)
			m_EffectVis.SetActive(false);

		if (m_ScreenFader != null)
			m_ScreenFader.DoEnlight(m_bEffectImmediately);

		if (m_PostNightEffectFader != null)
			m_PostNightEffectFader.DoEnlight(m_bEffectImmediately);


		// Flicker and thunder sounds are cleared together, whichever flag started the flicker.
		if (m_bIsSpecialFlickerEffect || m_bIsThunderFlickerEffect)
		{
			if (CPostEffectNightFader.Instance != null)
			{
				CPostEffectNightFader.Instance.FlickerEnabled = false;
				CPostEffectNightFader.Instance.EnableThunderSounds = false;
			}
		}

		if (m_bDoInvertMouse && CGameManager.Instance != null && CGameManager.Instance.GetHudCursor() != null)
		{
			CGameManager.Instance.GetHudCursor().UseInvertMouseMove(false);
		}

		if (m_OverScreenMover)
			m_OverScreenMover.StopMoving();
	}

	public void Awake()
	{
		if (m_PartikelSystem != null)
		{
			// Turning off playOnAwake and stopping keeps the particles idle until StartEffect
			// calls Play.
			m_PartikelSystem.playOnAwake = false;
			m_PartikelSystem.Stop();
		}
		
		if (m_EffectVis != null && m_EffectVis.activeSelf)
			m_EffectVis.SetActive(false);
		
		if (m_ScreenFader != null)
			m_ScreenFader.DoEnlight(true);
		
		if (m_PostNightEffectFader != null)
			m_PostNightEffectFader.DoEnlight(true);
		
		
		if(m_bIsSpecialFlickerEffect || m_bIsThunderFlickerEffect)
		{
			if (CPostEffectNightFader.Instance != null)
			{
				CPostEffectNightFader.Instance.FlickerEnabled = false;
				CPostEffectNightFader.Instance.EnableThunderSounds = false;
			}				
		}

		if (m_bDoInvertMouse && CGameManager.Instance != null && CGameManager.Instance.GetHudCursor() != null)
		{
			CGameManager.Instance.GetHudCursor().UseInvertMouseMove(false);
		}
			
		if (m_OverScreenMover)
			m_OverScreenMover.StopMoving();

	}
	
	/// <summary>
	/// True only when no assigned fader is fading and the mover is not moving; unassigned parts
	/// count as finished, so with none assigned this is true at once.
	/// </summary>
	public bool CheckWaitingEffectFinished()
	{
		bool bFinished = true;
		if (m_ScreenFader != null)
		{
			if (m_ScreenFader.IsFading())
				bFinished = false;
		}
		
		if (m_PostNightEffectFader != null)
		{
			if (m_PostNightEffectFader.IsFading())
				bFinished = false;
		}

		if (m_OverScreenMover != null)
		{
			if (m_OverScreenMover.IsMoving())
				bFinished = false;
		}
		
		return bFinished;
	}
	public void TransformFaderToEffectPosition(Vector3 vPos)
	{
		if (m_ScreenFader != null)
			m_ScreenFader.gameObject.transform.position = vPos;
	}
}
