/*
 * Runs a multiple-choice minigame. On init, answer positions are shuffled and the solution buttons
 * are paired with them. In play, releasing a button tagged "CORRECT" wins at once and releasing
 * one tagged "WRONG" loses at once, with the pressed button's image selector showing the result.
 */
using UnityEngine;

using Object = UnityEngine.Object;

using MelveLio;

namespace LanviVia
{
public class CHudMinigame_MultipleChoise : CGuiHudMinigameBase
{
	private CPositionRandomizer		m_PosRandomizer;
	private CSolutionButtons		m_SolutionButtons;
	private bool					m_InitWithCherry;

	public CHudMinigame_MultipleChoise()
	{
	}
	
	public override void OnStart()
	{
		base.OnStart();
	}

	public override void OnStartChild()
	{
		m_PosRandomizer = FindObjectOfType<CPositionRandomizer>();
		CDralaviaDebug.Assert(m_PosRandomizer != null, "Randomizer not found");
		m_PosRandomizer.Init();

		m_SolutionButtons = FindObjectOfType<CSolutionButtons>();
		CDralaviaDebug.Assert(m_SolutionButtons != null, "Solution Buttons not found");
	}

	public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
	{
		base.OnGuiButtonReleased(_Button, _EventIdentifier);

		CGuiImageSelector img = null;
		if (_Button != null)
		{
			img = _Button.GetComponentInChildren<CGuiImageSelector>();
		}

		// Image 0 marks the chosen button as right and image 1 as wrong. InitButtonCheckedPanes
		// resets every selector to -1 at the start of each round.
		if (_EventIdentifier.Equals("CORRECT"))
		{
			if (img != null) 
			{
				img.SetImageVisible(0);
			}
			ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
		}
		else if (_EventIdentifier.Equals("WRONG"))
		{
			if (img != null) 
			{
				img.SetImageVisible(1);
			}
			ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
	}

	private void InitButtonCheckedPanes()
	{
		CGuiImageSelector[] selects	= FindObjectsOfType<CGuiImageSelector>();
		if (selects == null)
		{
			return;
		}

		foreach (CGuiImageSelector curSel in selects)
		{
			curSel.SetImageVisible(-1);
		}
	}

	protected override void InitMinigameState(eMINIGAME_STATE state)
	{
		switch (state)
		{
		case eMINIGAME_STATE.MG_INIT:
			{
				InitButtonCheckedPanes();
				m_InitWithCherry	= false;

				// 1. ready positions and objects

				m_PosRandomizer.Randomize();

				m_SolutionButtons.Prepare();

				// 2. pair positions and objects
				if (m_Params.iMinigameId == 6)
				{
					m_SolutionButtons.InitButtonArrayIdentifier(m_PosRandomizer.GetFirstObjectPosIdx);
				}
				else
				{
					m_SolutionButtons.InitButtonArrayIdentifier(0);
				}
			}
			break;

		case eMINIGAME_STATE.MG_PLAY:
			{
				// m_InitWithCherry is cleared in MG_INIT. The cheat therefore only changes the
				// buttons when InitUseCherryCheat runs after MG_INIT and before MG_PLAY.
				if (m_InitWithCherry)
				{
					m_SolutionButtons.InitCherry();
				}
				else
				{
					m_SolutionButtons.Init();
				}
			}
			break;

		case eMINIGAME_STATE.MG_WIN:
		case eMINIGAME_STATE.MG_LOOSE:
			{
				m_SolutionButtons.DisableButtons();
			}
			break;

		case eMINIGAME_STATE.MG_PREWIN:
		case eMINIGAME_STATE.MG_WIN_POPUP:
			break;
		}
	}

	protected override void InitUseCherryCheat()
	{
		m_InitWithCherry	= true;
		m_SolutionButtons.PrepareCherry();
	}
}
}
