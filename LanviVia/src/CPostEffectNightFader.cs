/*
 * Drives the night post effect by moving three values over time and writing them to the static
 * properties of CPostEffectNight. DoDarken and DoEnlight start a fade of strength and brightness
 * towards one end of their ranges, or jump there at once, and Update interpolates them each frame.
 * A separate flicker state machine, switched on through FlickerEnabled, cycles a flicker factor
 * down, waits a short random delay, brings it back up, and can play a thunder sound on each
 * return. Update writes the values only when something changed, or when an earlier write was held
 * back because the effect's material did not exist yet.
 */
using UnityEngine;
using System;

/// <summary>
/// Controls fading for nighteffect.
/// </summary>
public class CPostEffectNightFader : MonoBehaviour
{
	/// <summary>
	/// Awake overwrites this, so Instance returns the most recently awakened fader, or null before
	/// any Awake has run.
	/// </summary>
	private static CPostEffectNightFader s_Instance = null;

	//-----------------------------------------------------------

	private float m_iDstFadeValue;
	/// <summary>
	/// The fade runs from the start value to the destination value, and the current value becomes
	/// CPostEffectNight.Strength. The elapsed value counts down from 1 to 0, and any value above 0
	/// means a fade is in progress.
	/// </summary>
	private float m_iStartFadeValue;
	private float m_iCurFadeValue;
	private float m_fElapsedFading;

	/// <summary>
	/// Same scheme as the fade values, but the current value becomes CPostEffectNight.Brightness.
	/// Its elapsed value counts down independently of the fade's.
	/// </summary>
	private float m_iDstBrightValue;
	private float m_iStartBrightValue;
	private float m_iCurBrightValue;
	private float m_fElapsedBright;
		
	/// <summary>
	/// Elapsed units removed per second, so at 2 a full transition from 1 to 0 takes 0.5 s. Above
	/// 20, Update skips the interpolation and jumps straight to the destination.
	/// </summary>
	private float m_fSpeed = 2;

	// Set while values could not be applied because the night effect material did not exist yet.
	private bool m_bApplyPending = false;

	/// <summary>
	/// x holds the lit end of the range and y the dark end. DoEnlight targets x (strength 0,
	/// brightness 1) and DoDarken targets y (strength 0.775, brightness 0.2).
	/// </summary>
	private Vector2 m_FadeValues = new Vector2( 0.0f, 0.775f );
	private Vector2 m_BrightValues = new Vector2( 1.0f, 0.2f );
	
	//--------------------------------------------------------

	private float m_fFlickerFactor = 1.0f;
	/// <summary>
	/// m_fFlickerFactor moves towards this target by m_fFlickerAnimSpeed per second.
	/// ApplyToMaterial writes 1 minus the factor, so a factor of 0 gives a FlickerValue of 1.
	/// </summary>
	private float m_fFlickerDstFactor = 1.0f;
	private float m_fFlickerAnimSpeed = 1.0f;

	/// <summary>
	/// Filled in Awake. InitTimesByFrequency uses a random value from it as the flicker speed.
	/// </summary>
	private CWeightedFloatSet m_fFlashFrequencyTable = new CWeightedFloatSet();

	/// <summary>
	/// These become speeds as their reciprocals: 1/0.15 ≈ 6.7 per second when rising to lit, and
	/// 1/0.10 = 10 per second when switching flicker on or off.
	/// </summary>
	private float m_FlickerEnlightTime = 0.15f;
	private float m_FlickerOffTime = 0.10f;

	/// <summary>
	/// While enabled, the cycle is TODARKEN, then DELAY, then TOENLIGHT, then back to TODARKEN.
	/// DISABLED leaves the factor easing towards its target without advancing any state.
	/// </summary>
	private enum FLICKERSTATE { DISABLED, TOENLIGHT, TODARKEN, DELAY }
	private FLICKERSTATE m_eFlickerState;
	private float m_fFlickerDelay;

	// Sounds
	private bool m_bThunderSoundsEnabled;
	private string[] m_sThunderEffectSounds = new string[] { "D_DDFK2_Q299", "D_DDFK2_Q299_1", "D_DDFK2_Q299_2" };

	//--------------------------------------------------------
	// Interface
	//--------------------------------------------------------
	
	public static CPostEffectNightFader Instance
	{
		get
		{
			return s_Instance;
		}
	}


	/// <summary>
	/// Awake this instance.
	/// </summary>
	public void Awake()
	{
		// The table must be filled before InitTimesByFrequency draws from it.
		m_fFlashFrequencyTable.FromString( "1@20; 2@50; 3@30;" );

		InitTimesByFrequency();

		s_Instance = this;
		// Starts fully lit without a transition. If the material is missing, the write is held
		// back and Update retries it every frame.
		DoEnlight( true );
	}

	

	/// <summary>
	/// Initializes flickering frequency.
	/// </summary>
	private void InitTimesByFrequency()
	{
		float flashFrequency = m_fFlashFrequencyTable.GetRandomValue();

		m_fFlickerAnimSpeed = flashFrequency;
		// Gives a pause of 0 to 0.08 s, which the DELAY state counts down before the next rise to
		// lit.
		m_fFlickerDelay = UnityEngine.Random.RandomRange( 0.0f, 0.08f );
	}

	/// <summary>
	/// Gets or sets a value indicating whether the bulb is flickering.
	/// </summary>
	/// <value><c>true</c> if flicker enabled; otherwise, <c>false</c>.</value>
	public bool FlickerEnabled
	{
		get
		{
			return m_eFlickerState != FLICKERSTATE.DISABLED;
		}
		set
		{
			if ( value )
			{
				// Factor and target are both 0, so TODARKEN counts as finished on the next
				// UpdateFlicker call and moves straight to DELAY.
				m_fFlickerDstFactor = 0.0f;
				m_fFlickerFactor = 0.0f;
				m_fFlickerAnimSpeed = 1.0f / m_FlickerOffTime;
				m_eFlickerState = FLICKERSTATE.TODARKEN;
				
				ApplyToMaterial();
	}
			else
			{
				// Only the target changes here. UpdateFlickerAnim still runs while DISABLED, so
				// the factor climbs back to 1 at 10 per second, taking 0.1 s from 0.
				m_fFlickerDstFactor = 1.0f;
				m_fFlickerAnimSpeed = 1.0f / m_FlickerOffTime;
				m_eFlickerState = FLICKERSTATE.DISABLED;
			}
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether thunder sounds are played.
	/// </summary>
	/// <value><c>true</c> if thunder sounds are played; otherwise, <c>false</c>.</value>
	public bool EnableThunderSounds
	{
		get
		{
			return m_bThunderSoundsEnabled;
		}
		set
		{
			m_bThunderSoundsEnabled = value;
		}
	}

	
	/// <summary>
	/// Update this instance.
	/// </summary>
	public void Update()
	{
		// Set when any value changed this frame, so the material is written at most once per
		// frame.
		bool bDirty = false;

		if ( m_fElapsedFading > 0.0f )
		{
			if( m_fSpeed > 20 )
			{
				m_iCurFadeValue = m_iDstFadeValue;
				m_iStartFadeValue = m_iCurFadeValue;
				m_fElapsedFading = 0;
				bDirty = true;
			}
			else
			{
				// Example: at 60 fps with speed 2, each frame removes about 0.033, and with
				// elapsed at 0.5 a darkening from 0 gives Lerp(0, 0.775, 0.5) = 0.3875.
				m_fElapsedFading = Mathf.Clamp( m_fElapsedFading - Time.deltaTime * m_fSpeed, 0.0f, 1.0f );
				m_iCurFadeValue = Mathf.Lerp( m_iStartFadeValue, m_iDstFadeValue, 1.0f - m_fElapsedFading );
			
				// Lands exactly on the destination and copies it into the start value, so the next
				// transition begins from where this one ended.
				if( m_fElapsedFading <= 0 )
				{
					m_iCurFadeValue = m_iDstFadeValue;
					m_iStartFadeValue = m_iCurFadeValue;
				}

				bDirty = true;
			}
		}


		if ( m_fElapsedBright > 0.0f )
		{
			if( m_fSpeed > 20 )
			{
				m_iCurBrightValue = m_iDstBrightValue;
				m_iStartBrightValue = m_iCurBrightValue;
				m_fElapsedBright = 0;
				bDirty = true;
			}
			else
			{			
				m_fElapsedBright = Mathf.Clamp( m_fElapsedBright - Time.deltaTime * m_fSpeed, 0.0f, 1.0f );
				
				m_iCurBrightValue = Mathf.Lerp( m_iStartBrightValue, m_iDstBrightValue, 1.0f - m_fElapsedBright );
				
				if( m_fElapsedBright <= 0 )
				{
					m_iCurBrightValue = m_iDstBrightValue;
					m_iStartBrightValue = m_iCurBrightValue;
				}

				bDirty = true;
			}
		}	

		

		// UpdateFlicker returns true only while the flicker factor is still moving.
		if ( UpdateFlicker() )
		{
			bDirty = true;
		}


		// A held-back write is retried each frame until the material exists.
		if ( bDirty || m_bApplyPending )
		{
			ApplyToMaterial();
		}

	}


	/// <summary>
	/// Does the darken.
	/// </summary>
	/// <param name="Immediately">If set to <c>true</c> inmediately.</param>
	public void DoDarken( bool Immediately )
	{
		// Starting from the current value lets a darkening that interrupts an enlightening
		// continue smoothly from wherever the fade had reached.
		m_iStartFadeValue = m_iCurFadeValue;
		m_iDstFadeValue = m_FadeValues.y;
		m_fElapsedFading = 1.0f;

		m_iStartBrightValue = m_iCurBrightValue;
		m_iDstBrightValue = m_BrightValues.y;
		m_fElapsedBright = 1.0f;
		
		// Puts all values on the target and zeroes elapsed, so Update has nothing left to animate.
		if ( Immediately )
		{
			m_iCurFadeValue = m_FadeValues.y;
			m_iStartFadeValue = m_FadeValues.y;
			m_fElapsedFading = 0.0f;
			
			m_iCurBrightValue = m_BrightValues.y;
			m_iStartBrightValue = m_BrightValues.y;
			m_fElapsedBright = 0.0f;

			ApplyToMaterial();
		}
	}

	
	/// <summary>
	/// Does the enlight.
	/// </summary>
	/// <param name="Immediately">If set to <c>true</c> inmediately.</param>
	public void DoEnlight( bool Immediately )
	{
		// Mirror of DoDarken that targets the lit end of both ranges.
		m_iStartFadeValue = m_iCurFadeValue;
		m_iDstFadeValue = m_FadeValues.x;
		m_fElapsedFading = 1.0f;
		
		m_iStartBrightValue = m_iCurBrightValue;
		m_iDstBrightValue = m_BrightValues.x;
		m_fElapsedBright = 1.0f;
		
		if ( Immediately )
		{
			m_iCurFadeValue = m_FadeValues.x;
			m_iStartFadeValue = m_FadeValues.x;
			m_fElapsedFading = 0.0f;
			
			m_iCurBrightValue = m_BrightValues.x;
			m_iStartBrightValue = m_BrightValues.x;
			m_fElapsedBright = 0.0f;
			
			ApplyToMaterial();
		}
	}
	

	/// <summary>
	/// Updates the flicker.
	/// </summary>
	/// <returns><c>true</c>, if flicker was updated, <c>false</c> otherwise.</returns>
	public bool UpdateFlicker()
	{
		switch ( m_eFlickerState )
		{
		case FLICKERSTATE.TOENLIGHT:
			// Once fully lit, aims back at 0 at a new random speed from the frequency table.
			if ( IsFlickerFinished() )
			{
				m_fFlickerDstFactor = 0.0f;
				InitTimesByFrequency();
				m_eFlickerState = FLICKERSTATE.TODARKEN;
			}
			break;

		case FLICKERSTATE.TODARKEN:
			if ( IsFlickerFinished() )
			{
				// Draws the pause that the DELAY state counts down next.
				InitTimesByFrequency();
				m_eFlickerState = FLICKERSTATE.DELAY;
			}
			break;

		case FLICKERSTATE.DELAY:
			// The delay reaching 0 only ends the countdown. The switch to TOENLIGHT happens on the
			// following call.
			if ( m_fFlickerDelay > 0.0f )
			{
				m_fFlickerDelay -= Time.deltaTime;
				
				if ( m_fFlickerDelay <= 0.0f )
				{
					m_fFlickerDelay = 0.0f;
				}
			}
			else
			{
				m_fFlickerDstFactor = 1.0f;
				m_fFlickerAnimSpeed = 1.0f / m_FlickerEnlightTime;
				m_eFlickerState = FLICKERSTATE.TOENLIGHT;

				// Start flickor sound
				if ( CAudioManager.Instance != null && m_bThunderSoundsEnabled )
				{
					// Takes the first listed sound that is not already playing. If all three are
					// playing, no sound starts.
					int pick = -1;
					for( int i=0; i<m_sThunderEffectSounds.Length && pick<0; i++) {
						if ( !CAudioManager.Instance.IsPlaying( m_sThunderEffectSounds[i] ) ) {
							pick = i;
						}
					}

					if( pick >= 0 )
					{
						CAudioManager.Instance.Play( m_sThunderEffectSounds[pick], PlayType.Once );
					}
				}
			}
			break;

		case FLICKERSTATE.DISABLED:
			break;
		}

		// The animation step runs in every state, including DISABLED.
		return UpdateFlickerAnim();
	}

	private bool IsFlickerFinished()
	{
		// Exact float equality works here because UpdateFlickerAnim clamps the factor to the
		// target exactly when it would overshoot.
		return m_fFlickerFactor == m_fFlickerDstFactor;
	}

	private bool UpdateFlickerAnim()
	{
		if ( !IsFlickerFinished() )
		{
			// The direction depends on which side of the target the factor is on, and either step
			// is clamped so it never passes the target.
			if ( m_fFlickerFactor > m_fFlickerDstFactor )
			{
				m_fFlickerFactor -= Time.deltaTime * m_fFlickerAnimSpeed;

				if ( m_fFlickerFactor < m_fFlickerDstFactor )
				{
					m_fFlickerFactor = m_fFlickerDstFactor;
				}
			}
			else
			{
				m_fFlickerFactor += Time.deltaTime * m_fFlickerAnimSpeed;

				if ( m_fFlickerFactor > m_fFlickerDstFactor )
				{
					m_fFlickerFactor = m_fFlickerDstFactor;
				}
			}

			return true;
		}

		return false;
	}


	/// <summary>
	/// Applies the fading blackValue to the PostEffectMaterials
	/// </summary>
	private void ApplyToMaterial()
	{
		// Records whether the write had to be skipped, so Update can retry it.
		m_bApplyPending = CPostEffectNight.PostEffectMaterial == null;
		if( CPostEffectNight.PostEffectMaterial != null )
		{
			CPostEffectNight.Strength = m_iCurFadeValue;
			CPostEffectNight.Brightness = m_iCurBrightValue;
			// Inverted so that a factor of 1 (lit) gives a FlickerValue of 0.
			CPostEffectNight.FlickerValue = 1.0f - m_fFlickerFactor;
		}
	}
	
	
	
	/// <summary>
	/// Determines whether this instance is fading.
	/// </summary>
	/// <returns><c>true</c> if this instance is fading; otherwise, <c>false</c>.</returns>
	public bool IsFading()
	{
		// Covers only the strength and brightness transitions; flicker is not included.
		return m_fElapsedFading > 0.0f || m_fElapsedBright > 0.0f;
	}

}
