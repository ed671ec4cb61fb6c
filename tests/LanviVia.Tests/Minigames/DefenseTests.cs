using LanviVia;
using UnityEngine;
using Xunit;

namespace MinigameTests
{
	/// <summary>
	/// Scenes mg01/mg15: the game camera, one slow ball flying straight onto its end point and two
	/// lamps; prefabs mg01/mg15: the TOSS button over the field and the time display.
	/// </summary>
	public class DefenseTests
	{
		// waits for the ball's flight to near its end and taps it there
		static void HitBall(MinigameWorld _Mg)
		{
			CThrowEntityDefense ball = Object.FindObjectOfType<CThrowEntityDefense>();
			_Mg.RunUntil(() => ball.CurState == CThrowEntityDefense.eSTATE.STATE_FLY && ball.m_fTimer >= 0.88f);
			_Mg.Click("Btn_Toss");
		}

		[Fact]
		public void TwoHitsLightTheLampsAndWin()
		{
			using (MinigameWorld mg = new MinigameWorld(1))
			{
				HitBall(mg);
				Assert.Equal(1u, Object.FindObjectOfType<CGuiLampDisplay>().SuccessCount);
				HitBall(mg);
				Assert.Equal(CGuiHudMinigameBase.eMINIGAME_STATE.MG_WIN, mg.State);
			}
		}

		[Fact]
		public void SixtySecondsWithoutAllLampsLose()
		{
			// the wasps (id 15) play as the ball does
			using (MinigameWorld mg = new MinigameWorld(15))
			{
				HitBall(mg);
				mg.Seconds(59f - Time.time + mg.PlayStart);
				Assert.Equal(CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY, mg.State);
				mg.Seconds(1.1f);
				Assert.Equal(CGuiHudMinigameBase.eMINIGAME_STATE.MG_LOOSE, mg.State);
			}
		}

		[Fact]
		public void HelpAfterThreeLossesSlowsTheBall()
		{
			using (MinigameWorld mg = new MinigameWorld(1))
			{
				CThrowEntityDefense ball = Object.FindObjectOfType<CThrowEntityDefense>();
				for (int i = 0; i < 3; i++)
				{
					mg.RunUntilState(CGuiHudMinigameBase.eMINIGAME_STATE.MG_LOOSE_POPUP, 2000);
					if (i < 2)
					{
						mg.Click("Btn_Restart");
						mg.StartPlay();
					}
				}
				mg.Click("Btn_Help");
				mg.StartPlay();
				mg.RunUntil(() => ball.CurState == CThrowEntityDefense.eSTATE.STATE_FLY && ball.m_fTimer > 0.1f);
				float before = ball.m_fTimer;
				mg.Frames(1);
				Assert.Equal(0.7f * 0.5f * MinigameWorld.FRAME, ball.m_fTimer - before, 4);
			}
		}
	}
}
