/*
 * Checks the rating prompt in quest 200: it appears only after a long stretch of play, each of its
 * three buttons has its own result, and whether it comes back depends on the answer. Each test
 * boots a PlayWorld, continues quest 200 and waits with TwentyMinutes before acting on the prompt.
 * Restart keeps saved data, so asking again after a restart shows what the game stored.
 */
using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>
	/// The rating prompt during the collect quest 200 (the task turns it on).
	/// </summary>
	public class AppiratorTests
	{
		/// <summary>
		/// Twenty host frames are each given 60f, then one ordinary world frame runs before the
		/// caller checks the prompt.
		/// </summary>
		static void TwentyMinutes(PlayWorld _Play)
		{
			for (int i = 0; i < 20; i++)
			{
				EngineHost.Frame(60f);
			}
			_Play.World.Frames(1);
		}

		/// <summary>
		/// Asked needs both the static flag and a Btn_Rate button, so the flag alone does not count
		/// as asked.
		/// </summary>
		static bool Asked(PlayWorld _Play) { return CGuiHUDAppirator.AppiratorVisible && _Play.World.Button("Btn_Rate") != null; }

		[Fact]
		public void RateNowOpensThePlayStoreAndIsNotAskedAgain()
		{
			using (PlayWorld play = new PlayWorld())
			{
				play.Continue(200);
				play.Seconds(10f);
				// Ten seconds are not enough to bring the prompt up, so the long wait is what
				// shows it.
				Assert.False(CGuiHUDAppirator.AppiratorVisible);
				TwentyMinutes(play);
				Assert.True(Asked(play));
				// A tap on the can's spot while the prompt is up leaves collect object 70 enabled,
				// so the prompt blocks scene taps.
				play.Tap(new Vector3(200, 100, 5));
				Assert.True(CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneCollect>(70).Enabled);

				play.World.Click("Btn_Rate");
				Assert.True(play.World.Logged("OpenURL: market://details?id=com.example.ratedgame"));
				Assert.False(CGuiHUDAppirator.AppiratorVisible);
				// The prompt stays off in the next run after rating.
				play.Restart();
				play.Continue(200);
				TwentyMinutes(play);
				Assert.False(CGuiHUDAppirator.AppiratorVisible);
			}
		}

		[Fact]
		public void RateNowInTheAmazonBuildOpensTheAmazonStore()
		{
			// The edit adds m_bIsAmazonFreeTime true to the CBTGameInit entry of the startup text,
			// which switches the store link.
			using (PlayWorld play = new PlayWorld(_s => _s.Replace("{\"type\":\"CBTGameInit\",", "{\"type\":\"CBTGameInit\",\"m_bIsAmazonFreeTime\":true,")))
			{
				play.Continue(200);
				TwentyMinutes(play);
				play.World.Click("Btn_Rate");
				Assert.True(play.World.Logged("OpenURL: amzn://apps/android?p=com.example.ratedgame"));
			}
		}

		/// <summary>
		/// Later hides it for this run; the next run asks again; never stops it for good.
		/// </summary>
		[Fact]
		public void LaterAsksAgainNextTimeAndNeverStopsIt()
		{
			using (PlayWorld play = new PlayWorld())
			{
				play.Continue(200);
				TwentyMinutes(play);
				play.World.Click("Btn_Later");
				Assert.False(CGuiHUDAppirator.AppiratorVisible);
				// Later hides the prompt for the rest of this run, even after another long wait.
				TwentyMinutes(play);
				Assert.False(CGuiHUDAppirator.AppiratorVisible);

				play.Restart();
				play.Continue(200);
				TwentyMinutes(play);
				Assert.True(Asked(play));
				// No opens no store link, and unlike Later it keeps the prompt away after the next
				// restart.
				play.World.Click("Btn_No");
				Assert.False(play.World.Logged("OpenURL"));
				play.Restart();
				play.Continue(200);
				TwentyMinutes(play);
				Assert.False(CGuiHUDAppirator.AppiratorVisible);
			}
		}
	}
}
