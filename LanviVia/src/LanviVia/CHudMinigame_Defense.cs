/*
 * Runs a timed tapping minigame against the CThrowEntityDefense objects found in the scene. Each
 * TOSS tap scores every entity that reports a hit, and a full CGuiLampDisplay wins the game.
 * Running out of play time loses it. The entities hold this HUD as their callback and report back
 * through Notify with THROW, END and HIT. OnStart picks the sound names for the current minigame
 * id before the base start runs. HELP switches the entities to slow mode and to the help versions
 * of the fly sounds.
 */
using System;

using UnityEngine;

namespace LanviVia
{
	public class CHudMinigame_Defense : CGuiHudMinigameBase
	{
		/// <summary>
		/// The setter also pushes the value to m_timeDisplay, so it can be used only after
		/// OnStartChild has found that display.
		/// </summary>
		public float PlayTime
		{
			get { return m_timeTimer; }
			set
			{
				m_timeTimer = value;
				m_timeDisplay.SetTime(PlayTime);
			}
		}
		
		/// <summary>
		/// Four slots each. Minigame 1 fills only index 0 of the throw sounds and minigame 15 fills
		/// indices 0 and 1; any other id leaves them all null.
		/// </summary>
		string[] m_pHitSound = new string[4];
		string[] m_pThrowSound = new string[4];
		public uint m_uiMaxWindIndex = 1;
		
		private float m_time = 60;
		private float m_timeTimer = 60;
		private CThrowEntityDefense[] m_ThrowEntities;
		public CThrowEntityDefense m_ThrowEntityTmp;
		private CGuiLampDisplay m_LampDisplay;
		/// <summary>
		/// Cooldown length: setting CanToss to false restarts a 0.75 s countdown, which OnUpdate
		/// lowers until CanToss reads true again.
		/// </summary>
		private float m_fCanTossTimer = 0.75f;
		private float m_fCanTossTimerCurrent;
		private string m_pMissSound;
		private float m_fDelayTimer;
		
		/// <summary>
		/// Every particle system in the scene, used in rotation as confetti on hits.
		/// </summary>
		private ParticleSystem[] m_goKonfetti;
		private int m_iKonfettiCounter;
		
		public bool CanToss 
		{
			get { return m_fCanTossTimerCurrent <= 0.0f; }
			set { m_fCanTossTimerCurrent = value ? 0.0f : m_fCanTossTimer; }
		}

		private CHudTimeDisplay m_timeDisplay;

		public CHudMinigame_Defense() : base()
		{
		}

		public override void OnStart()
		{
			// Each entity gets this HUD as its callback and starts disabled.
			m_ThrowEntities = UnityEngine.Object.FindObjectsOfType<CThrowEntityDefense>();
			m_goKonfetti = UnityEngine.Object.FindObjectsOfType<ParticleSystem>();
			// Init Entities
			if (m_ThrowEntities != null)
			{
				foreach (CThrowEntityDefense ce in m_ThrowEntities)
				{
					ce.m_Callback = this;
					ce.SetDisabled();
				}
			}
			switch (m_Params.iMinigameId)
			{
				case 1:
					m_pThrowSound[0] = "mg01_ball_fly_DDFK2";
					m_pMissSound = "mg01_ball_miss_DDFK2";
					m_pHitSound[0] = "mg01_ball_hit_1_DDFK2";
					m_pHitSound[1] = "mg01_ball_hit_2_DDFK2";
					m_pHitSound[2] = "mg01_ball_hit_3_DDFK2";
					m_pHitSound[3] = "mg01_ball_hit_4_DDFK2";

					for (int i = 1; i <= 6; i++)
					{
						// The {0:00} format pads to two digits, so i = 1 gives "mg01_01_jus 1" and
						// i = 6 gives "mg01_06_jus 1".
						m_AudioFeedback.Add("mg01_" + String.Format("{0:00}", i) + "_jus " + 1);
					}

					break;
				case 15:
					m_pThrowSound[0] = "mg15_wasp_fly_1_DDFK2";
					m_pThrowSound[1] = "mg15_wasp_fly_2_DDFK2";
					m_pMissSound = "mg15_wasp_miss_DDFK2";
					m_pHitSound[0] = "mg15_wasp_hit_1_DDFK2";
					m_pHitSound[1] = "mg15_wasp_hit_2_DDFK2";
					m_pHitSound[2] = "mg15_wasp_hit_3_DDFK2";
					m_pHitSound[3] = "mg15_wasp_hit_4_DDFK2";

					for (int i = 1; i <= 2; i++)
					{
						m_AudioFeedback.Add("mg15_" + String.Format("{0:00}", i) + "_bob " + 1);
					}

					break;

				default:
					break;
			}
			base.OnStart();
		}

		public override void OnStartChild()
		{
			base.OnStartChild();
			// Falls back to a new, initialised lamp display if the scene has none.
			m_LampDisplay = UnityEngine.Object.FindObjectOfType(typeof(CGuiLampDisplay)) as CGuiLampDisplay;
			if (m_LampDisplay == null)
			{
				m_LampDisplay = new CGuiLampDisplay();
				m_LampDisplay.Init();
			}
			
			m_timeDisplay = UnityEngine.Object.FindObjectOfType(typeof(CHudTimeDisplay)) as CHudTimeDisplay;
			// Assigning the property to itself sends the current time to the display that was just
			// found.
			PlayTime = PlayTime;
		}
		
		public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
		{
			base.OnGuiButtonReleased(_Button, _EventIdentifier);

			// HELP slows every entity, swaps in the help fly sounds, and disables and hides the
			// help button. RESTART undoes the slowdown and the sound swap.
			if (_EventIdentifier.Equals("HELP"))
			{
				foreach (CThrowEntityDefense obj  in m_ThrowEntities)
				{
					obj.Slower = true;
				}
				Restart(false);
				switch (m_Params.iMinigameId)
				{
					case 1:
						m_pThrowSound[0] = "mg01_ball_fly_help_DDFK2";
						break;
					case 15:
						m_pThrowSound[0] = "mg15_wasp_fly_help_1_DDFK2";
						m_pThrowSound[1] = "mg15_wasp_fly_help_2_DDFK2";
						break;
				}
				CGuiLogicBase.SetButtonEnabled(m_pBtnHelp, false);
				((CGuiElement)m_pBtnHelp).RenderActive = false;
			}
			else if (_EventIdentifier.Equals("RESTART"))
			{
				foreach (CThrowEntityDefense obj in m_ThrowEntities)
				{
					obj.Slower = false;
				}
				switch (m_Params.iMinigameId)
				{
					case 1:
						m_pThrowSound[0] = "mg01_ball_fly_DDFK2";
						break;
					case 15:
						m_pThrowSound[0] = "mg15_wasp_fly_1_DDFK2";
						m_pThrowSound[1] = "mg15_wasp_fly_2_DDFK2";
						break;
				}
			}

			// One tap can score several entities, because each active, unfinished entity with
			// IsHit goes through Notify("HIT") in turn.
			if (_EventIdentifier.Equals("TOSS"))
			{
				foreach (CThrowEntityDefense ce in m_ThrowEntities)
				{
					if (!ce.IsDisabled && !ce.IsThrowFinished && ce.IsHit())
					{
						m_ThrowEntityTmp = ce;
						Notify("HIT");
					}
				}
			}
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			switch (CurState)
			{
				case eMINIGAME_STATE.MG_PLAY:
					{
						// The toss cooldown only counts down while the game is in play.
						if (m_fCanTossTimerCurrent > 0.0f)
						{
							m_fCanTossTimerCurrent -= Time.deltaTime;
						}
						PlayTime -= Time.deltaTime;
						if (m_ThrowEntities != null)
						{
							foreach (CThrowEntityDefense ce in m_ThrowEntities)
							{
								ce.m_bDebugScene = false;
								if (!IsTutorial)
									ce.OnMinigameUpdate();
							}
						}
						// The looping timer sound starts once under 5 s remain and is not
						// restarted while it is already playing.
						if (PlayTime < 5.0f && !CAudioManager.Instance.IsPlaying("mg_univ_timer_DDFK2"))
						{
							CAudioManager.Instance.Play("mg_univ_timer_DDFK2", PlayType.Loop);
						}
						// The entities have already been updated this frame before the loss is
						// triggered.
						if (PlayTime < 0)
						{
							CAudioManager.Instance.Stop("mg_univ_timer_DDFK2");
							ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
						}
						if (m_ThrowEntities != null)
						{
							foreach (CThrowEntityDefense ce in m_ThrowEntities)
							{
								if (ce.IsDisabled)
								{
									// The same delay counter is lowered once for each disabled
									// entity. Nothing in this class sets it above zero, so a
									// disabled entity is reset on the next play frame.
									m_fDelayTimer -= Time.deltaTime;
									if (m_fDelayTimer <= 0.0f)
									{
										m_fDelayTimer = 0.0f;
										ce.Reset();
									}
								}
							}
						}
					}
					break;
				default:
					break;
			}
		}

		protected override void InitMinigameState(eMINIGAME_STATE state)
		{
			switch (state)
			{
				case eMINIGAME_STATE.MG_INIT:
					{
						// INIT resets the wind index, the lamps and all entities (left disabled),
						// and refills the play time to m_time (60 s).
						m_uiMaxWindIndex = 1;
						m_LampDisplay.Reset();
						if (m_ThrowEntities != null)
						{
							foreach (CThrowEntityDefense ce in m_ThrowEntities)
							{
								ce.Reset();
								ce.SetDisabled();
							}
						}
						PlayTime = m_time;
					}
					break;
				case eMINIGAME_STATE.MG_PLAY:
					{
						// Entering play resets each entity and gives it a first update straight
						// away.
						if (m_ThrowEntities != null)
						{
							foreach (CThrowEntityDefense ce in m_ThrowEntities)
							{
								ce.Reset();
								ce.OnMinigameUpdate();
							}
						}
					}
					break;
				case eMINIGAME_STATE.MG_WIN:
				case eMINIGAME_STATE.MG_LOOSE:
					// Either end state fades out the wind and timer sounds over 0.25 s.
					CAudioManager.Instance.FadeOutAndDestroyGameObject("mg01_9_20_31_wind1", 0.25f);
					CAudioManager.Instance.FadeOutAndDestroyGameObject("mg01_9_20_31_wind2", 0.25f);
					CAudioManager.Instance.FadeOutAndDestroyGameObject("mg01_9_20_31_wind2", 0.25f);
					CAudioManager.Instance.FadeOutAndDestroyGameObject("mg_univ_timer_DDFK2", 0.25f);
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Using the cheat puts the wind index back to 1.
		/// </summary>
		protected override void InitUseCherryCheat()
		{
			m_uiMaxWindIndex = 1;
		}
		
		public override void Notify(string _EventIdentifier)
		{
			if (_EventIdentifier == null)
				return;
			if (_EventIdentifier.Equals("INIT"))
				return;
			// Minigame 15 chooses between its two fly sounds with CRandom.NextUint(2); other ids
			// play nothing.
			if (_EventIdentifier.Equals("THROW"))
			{
				switch (m_Params.iMinigameId)
				{
					case 1:
						PlayMGSfx(m_pThrowSound[0]);
						break;
					case 15:
						PlayMGSfx(m_pThrowSound[CRandom.NextUint(2)]);
						break;
				}
			}
			if (_EventIdentifier.Equals("END"))
			{
				// A miss is voiced only while m_ThrowEntityTmp holds an entity, which is then
				// reset and cleared.
				if (m_ThrowEntityTmp != null)
				{
					PlayMGSfx(m_pMissSound);
					m_ThrowEntityTmp.Reset();
					m_ThrowEntityTmp = null;
				}
			}
			if (_EventIdentifier.Equals("HIT"))
			{
				// KONFETTI
				if (m_goKonfetti != null)
				{
					// Round robin over the confetti systems: with three, the counter goes 0, 1, 2
					// and then wraps to 0. The effect is placed at m_ThrowEntityTmp, so that must
					// be set before HIT arrives.
					ParticleSystem ps = m_goKonfetti[m_iKonfettiCounter++];
					if (m_iKonfettiCounter >= m_goKonfetti.Length)
						m_iKonfettiCounter = 0;
					ps.transform.position = m_ThrowEntityTmp.transform.position;
					ps.Play();
				}
				if (m_ThrowEntityTmp != null)
				{
					m_ThrowEntityTmp.Reset();
					m_ThrowEntityTmp = null;
				}
				PlayMGSfx(m_pHitSound[CRandom.NextUint(4)]);
				m_LampDisplay.IncreaseCount(true);

				// On success every entity is disabled before the switch to the win state.
				if (m_LampDisplay.IsSucccess())
				{
					foreach (CThrowEntityDefense ce in m_ThrowEntities)
					{
						ce.SetDisabled();
					}
                    
					ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
				}



			}
		}
	}
}
