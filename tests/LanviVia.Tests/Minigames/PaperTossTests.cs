using System;
using LanviVia;
using UnityEngine;
using Xunit;

namespace MinigameTests
{
	/// <summary>
	/// Scenes mg13/mg17: the game camera, the ball straight before the target (cans, wind) and
	/// three lamps; no prefab.
	/// </summary>
	public class PaperTossTests
	{
		// a swipe of 200 px from the ball, turned _Degrees from straight up (plus = to the right);
		// then the flight and the landing effect run out
		internal static void Throw(MinigameWorld _Mg, Func<float> _Degrees)
		{
			CThrowEntityPaperToss ball = UnityEngine.Object.FindObjectOfType<CThrowEntityPaperToss>();
			_Mg.RunUntil(() => ball.CurState == CThrowEntityPaperToss.eSTATE.STATE_WAIT);
			Camera cam = GameObject.Find("cam_mg").GetComponent<Camera>();
			Vector3 from = cam.WorldToScreenPoint(ball.transform.position);
			float rad = _Degrees() * Mathf.Deg2Rad;
			_Mg.Drag(from, from + new Vector3(Mathf.Sin(rad), Mathf.Cos(rad), 0) * 200f);
			_Mg.RunUntil(() => ball.CurState != CThrowEntityPaperToss.eSTATE.STATE_FLY && ball.CurState != CThrowEntityPaperToss.eSTATE.STATE_TRACE_TOSS);
		}

		// the swipe angle that lands the throw _X beside the target in the current wind
		internal static Func<float> Beside(float _X)
		{
			return () => Mathf.Asin((_X - 10f * UnityEngine.Object.FindObjectOfType<CWindEntity>().GetCurrentWind().x) / 25f) * Mathf.Rad2Deg;
		}

		[Fact]
		public void ThrowsAgainstTheWindHitBlowTheCansAndWin()
		{
			using (MinigameWorld mg = new MinigameWorld(13))
			{
				CGuiLampDisplay lamps = UnityEngine.Object.FindObjectOfType<CGuiLampDisplay>();
				Rigidbody can = GameObject.Find("Can").GetComponent<Rigidbody>();
				for (int i = 0; i < 3; i++)
				{
					Throw(mg, Beside(0f));
					Assert.Equal((uint)(i + 1), lamps.SuccessCount);
					Assert.False(can.isKinematic);
				}
				mg.RunUntilState(CGuiHudMinigameBase.eMINIGAME_STATE.MG_WIN);
			}
		}

		[Fact]
		public void ThreeWideThrowsMissAndLose()
		{
			// the cones (id 17) drop to the floor and rest there
			using (MinigameWorld mg = new MinigameWorld(17))
			{
				CThrowEntityPaperToss cone = UnityEngine.Object.FindObjectOfType<CThrowEntityPaperToss>();
				for (int i = 0; i < 3; i++)
				{
					Throw(mg, () => 87f);
					Assert.Equal(0u, UnityEngine.Object.FindObjectOfType<CGuiLampDisplay>().SuccessCount);
					if (i == 0)
					{
						mg.Seconds(0.9f);
						float y = cone.transform.position.y;
						Assert.InRange(y, -12f, -10f);
						mg.Frames(1);
						Assert.Equal(y, cone.transform.position.y);
					}
				}
				mg.RunUntilState(CGuiHudMinigameBase.eMINIGAME_STATE.MG_LOOSE);
			}
		}

		[Fact]
		public void ANearMissIsPushedClearOfTheTarget()
		{
			using (MinigameWorld mg = new MinigameWorld(13))
			{
				CThrowEntityPaperToss ball = UnityEngine.Object.FindObjectOfType<CThrowEntityPaperToss>();
				Throw(mg, Beside(2.9f));
				Assert.False(ball.IsSuccessed);
				Assert.True(ball.transform.position.x >= ball.m_fMinInvalidDiff, "landed at " + ball.transform.position.x);
			}
		}
	}
}
