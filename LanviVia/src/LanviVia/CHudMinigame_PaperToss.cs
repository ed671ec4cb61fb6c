/*
 * Runs the paper toss round. OnStartChild gathers the throw entities, wind entities and lamp
 * display, and points each throw entity's reports at Notify. During play, OnUpdate steps every
 * throw entity itself. When a throw is finished, it either ends the round or re-rolls the wind and
 * resets that entity.
 */
using UnityEngine;

namespace LanviVia
{
	/// <summary>
	/// HUD of the paper toss (minigame ids 13 and 17). Each throw entity is swiped at the target;
	/// the lamps count hits and misses, and the wind changes after every throw. The lamp display
	/// decides win and loss.
	/// </summary>
	public class CHudMinigame_PaperToss : CGuiHudMinigameBase
	{
		/// <summary>
		/// Upper limit passed to RandomizeWind. MG_INIT sets it back to 2, so the cherry cheat's
		/// value of 1 only holds if the cheat is applied after init.
		/// </summary>
		public uint m_uiMaxWindIndex = 2;

		private CThrowEntityPaperToss[] m_ThrowEntities;
		private CWindEntity[] m_WindEntities;
		private CGuiLampDisplay m_LampDisplay;

		public override void OnStartChild()
		{
			base.OnStartChild();
			// Looked up here, after the minigame prefab is placed.
			m_ThrowEntities = UnityEngine.Object.FindObjectsOfType<CThrowEntityPaperToss>();
			m_WindEntities = UnityEngine.Object.FindObjectsOfType<CWindEntity>();
			foreach (CThrowEntityPaperToss te in m_ThrowEntities)
			{
				te.m_Callback = this;
				te.m_minigameId = m_Params.iMinigameId;
				// Entities stay disabled until MG_PLAY resets them into their init state.
				te.SetDisabled();
			}
			m_LampDisplay = UnityEngine.Object.FindObjectOfType<CGuiLampDisplay>();
		}

		public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
		{
			base.OnGuiButtonReleased(_Button, _EventIdentifier);

			if (_EventIdentifier.Equals("HELP"))
			{
				Restart(true);
				CGuiLogicBase.SetButtonEnabled(m_pBtnHelp, false);
				m_pBtnHelp.RenderActive = false;
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (CurState != eMINIGAME_STATE.MG_PLAY)
			{
				return;
			}
			foreach (CThrowEntityPaperToss te in m_ThrowEntities)
			{
				// Cleared every frame so the entity does not also step itself from its own Update,
				// which would advance it twice per frame.
				te.m_bDebugScene = false;
				te.OnMinigameUpdate();
				if (!te.IsThrowFinished)
				{
					continue;
				}
				// The HIT or MISS notify has already updated the lamps when the flight ended.
				// Success is checked first, so if both tests pass the round counts as a win.
				if (m_LampDisplay.IsSucccess())
				{
					SetAllDisabled();
					ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
					// Returning here skips the remaining entities for this frame.
					return;
				}
				if (m_LampDisplay.IsFailed())
				{
					SetAllDisabled();
					ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
					return;
				}
				foreach (CWindEntity wind in m_WindEntities)
				{
					wind.RandomizeWind(m_uiMaxWindIndex);
				}
				// Puts the entity back into its init state, which returns it to its start point on
				// its next update.
				te.Reset();
			}
		}

		private void SetAllDisabled()
		{
			foreach (CThrowEntityPaperToss te in m_ThrowEntities)
			{
				te.SetDisabled();
			}
		}

		protected override void InitMinigameState(eMINIGAME_STATE state)
		{
			switch (state)
			{
				case eMINIGAME_STATE.MG_INIT:
					m_uiMaxWindIndex = 2;
					m_LampDisplay.Reset();
					foreach (CThrowEntityPaperToss te in m_ThrowEntities)
					{
						te.Reset();
						te.SetDisabled();
					}
					break;
				case eMINIGAME_STATE.MG_PLAY:
					foreach (CThrowEntityPaperToss te in m_ThrowEntities)
					{
						te.Reset();
					}
					break;
				case eMINIGAME_STATE.MG_WIN:
				case eMINIGAME_STATE.MG_LOOSE:
					CAudioManager.Instance.FadeOutAndDestroyGameObject("mg01_9_20_31_wind1", 0.25f);
					CAudioManager.Instance.FadeOutAndDestroyGameObject("mg01_9_20_31_wind2", 0.25f);
					CAudioManager.Instance.FadeOutAndDestroyGameObject("mg01_9_20_31_wind3", 0.25f);
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// The cherry help counts the cheat lamps as hits and keeps the wind mild.
		/// </summary>
		protected override void InitUseCherryCheat()
		{
			m_LampDisplay.EnableCheat();
			m_uiMaxWindIndex = 1;
		}

		public override void Notify(string _EventIdentifier)
		{
			if (_EventIdentifier == null)
				return;
			// Other events from the entities, such as INIT and THROW, are ignored.
			if (_EventIdentifier.Equals("HIT"))
			{
				PlayMGSfx(m_pSfxPositive);
				m_LampDisplay.IncreaseCount(true);
			}
			else if (_EventIdentifier.Equals("MISS"))
			{
				m_LampDisplay.IncreaseCount(false);
			}
		}
	}
}
