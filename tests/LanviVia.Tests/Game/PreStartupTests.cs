/*
 * Loads PreStartupScene into an engine that was not booted and answers the storage permission
 * request through NoodlePermissionGranter.Answer. It then checks the game's log lines, the
 * permission block panel and the host's quit flag. A granted answer leads on to the expansion-file
 * download, which is refused, so neither CBTGameInit nor StartupScene is reached. A denial asks
 * again, and a block offers only quitting.
 */
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>
	/// The first scene: storage permission, which the device's user answers, then the expansion file,
	/// whose download the licence server refuses; StartupScene is never loaded.
	/// </summary>
	public class PreStartupTests
	{
		/// <summary>
		/// GameWorld(false) skips StartupScene. The 30 frames let the scene start and issue its
		/// first permission request before any answer is given. The caller owns the returned world
		/// and disposes it.
		/// </summary>
		static GameWorld Start()
		{
			GameWorld world = new GameWorld(false);
			EngineHost.LoadScene("PreStartupScene");
			world.Frames(30);
			return world;
		}

		[Fact]
		public void GrantedItAsksTheDownloaderWhoseLicenceServerRefusesSoTheGameDoesNotStart()
		{
			using (GameWorld world = Start())
			{
				// Before any answer, no permission result is logged.
				Assert.False(world.Logged("RESULT PERMISSION GRANTED"));
				NoodlePermissionGranter.Answer(NoodlePermissionGranter.EPermissionStatus.GRANTED);
				world.Frames(30);
				Assert.True(world.Logged("RESULT PERMISSION GRANTED: GRANTED"));
				Assert.True(world.Logged("Obb package not found, starting download activity"));
				Assert.True(world.Logged("Expansion file download refused"));
				Assert.False(world.Logged("### AWAKE of CBTGameInit"));
				Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("StartupScene").isLoaded);
				Assert.False(Object.FindObjectOfType<CSuMPreStartup>().PermissionBlock.activeSelf);
			}
		}

		[Fact]
		public void DeniedItAsksAgainAndTheAnswerToThatGoesOn()
		{
			using (GameWorld world = Start())
			{
				// The count is taken first because the log already holds the request made at scene
				// start; a denial must add exactly one more.
				int asked = world.Log.FindAll(l => l.Contains("START PERMISSION REQUEST LOGIC")).Count;
				NoodlePermissionGranter.Answer(NoodlePermissionGranter.EPermissionStatus.DENIED);
				Assert.Equal(asked + 1, world.Log.FindAll(l => l.Contains("START PERMISSION REQUEST LOGIC")).Count);
				NoodlePermissionGranter.Answer(NoodlePermissionGranter.EPermissionStatus.GRANTED);
				// The answer is handled at once without running frames, so its log line is there
				// immediately.
				Assert.True(world.Logged("RESULT PERMISSION GRANTED: GRANTED"));
			}
		}

		[Fact]
		public void BlockedItShowsTheBlockPanelAndAQuitButtonThatQuitsOnRelease()
		{
			using (GameWorld world = Start())
			{
				NoodlePermissionGranter.Answer(NoodlePermissionGranter.EPermissionStatus.BLOCKED);
				Assert.True(Object.FindObjectOfType<CSuMPreStartup>().PermissionBlock.activeSelf);
				Assert.True(GameObject.Find("PermissionNext/Normal").activeSelf);

				// Holding the button down only switches it to its pressed look. Quitting waits for
				// the release one frame later.
				InputDevice.MousePosition = new Vector3(512, 384, 0);
				InputDevice.SetMouseButton(0, true);
				world.Frames(2);
				Assert.True(GameObject.Find("PermissionNext/Pressed").activeSelf);
				Assert.False(EngineHost.QuitRequested);
				InputDevice.SetMouseButton(0, false);
				world.Frames(1);
				Assert.True(EngineHost.QuitRequested);
			}
		}

		[Fact]
		public void BlockedTheBackKeyQuitsToo()
		{
			using (GameWorld world = Start())
			{
				NoodlePermissionGranter.Answer(NoodlePermissionGranter.EPermissionStatus.BLOCKED);
				world.PressKey(KeyCode.Escape);
				Assert.True(EngineHost.QuitRequested);
			}
		}
	}
}
