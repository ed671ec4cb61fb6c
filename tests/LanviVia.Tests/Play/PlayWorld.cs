using System;
using System.IO;
using LanviVia;
using UnityEngine;

namespace GameTests
{
	/// <summary>
	/// The game booted on the scene folder Scenes/ merged with Scenes/Play/ (the story content of
	/// these tests, their HUD and location scenes), then a quest of that content started as a saved
	/// game continues it (the profile's quest, CGameManager.StartGame(false)). Input goes through the
	/// device: the finger (touches, the mouse following it as on a device) and GameWorld's clicks.
	/// </summary>
	public class PlayWorld : IDisposable
	{
		public readonly GameWorld World = new GameWorld(false, "Play");

		/// <summary>
		/// _EditStartup changes the text of the StartupScene description before the boot;
		/// _BeforeBoot writes resources (sounds) into the run.
		/// </summary>
		public PlayWorld(Func<string, string> _EditStartup = null, Action<GameWorld> _BeforeBoot = null)
		{
			if (_EditStartup != null)
			{
				string startup = Path.Combine(World.Scenes, "StartupScene.json");
				File.WriteAllText(startup, _EditStartup(File.ReadAllText(startup)));
			}
			if (_BeforeBoot != null)
			{
				_BeforeBoot(World);
			}
			World.Boot();
		}

		/// <summary>
		/// Quits and starts the game again on the same scene folder; saved data stays.
		/// </summary>
		public void Restart()
		{
			World.Restart();
		}

		public static CQuestController Quests { get { return CQuestController.Instance; } }
		public static CGuiHUDBasic Hud { get { return CGameManager.Instance.GetHudBasic(); } }

		/// <summary>
		/// The profile holds quest _Uid and the game continues there; frames run until the location
		/// scene is up and the quest's first waiting task runs.
		/// </summary>
		public void Continue(int _Uid)
		{
			CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().SetCurQuestUID(_Uid);
			CGameManager.Instance.StartGame(false);
			World.RunUntil(() => CGameManager.Instance.IsSceneReady && Quests.CurrentTask != null);
		}

		/// <summary>
		/// Whether that HUD button takes input.
		/// </summary>
		public static bool Enabled(string _Button)
		{
			return GameObject.Find(_Button).GetComponent<CGuiButton>().Enabled;
		}

		/// <summary>
		/// How often the game asked the audio manager for that sound (a sound the run lacks is
		/// logged by name).
		/// </summary>
		public int Played(string _Sound)
		{
			return World.Log.FindAll(l => l.EndsWith("prefab with name: " + _Sound)).Count;
		}

		/// <summary>
		/// Frames until the running dialog waits for a tap, its half second, then the tap.
		/// </summary>
		public void TapDialogOn()
		{
			World.RunUntil(() => CDialogController.Instance.m_iDisplayDlgState == CDialogController.EDIALOGSTATE.WAITDELAY);
			Seconds(0.5f);
			Tap(Vector3.zero);
		}

		public int QuestUid { get { return Quests.CurrentQuest == null ? -1 : Quests.CurrentQuest.uid; } }

		public static Camera SceneCam { get { return CLocationManager.Instance.GetCurLocationCamUnityComponent(); } }

		/// <summary>
		/// The screen point of a world point through the location's camera.
		/// </summary>
		public static Vector3 Screen(Vector3 _World)
		{
			Vector3 s = SceneCam.WorldToScreenPoint(_World);
			return new Vector3(s.x, s.y, 0f);
		}

		/// <summary>
		/// One finger: down on the first frame, moved to each further point, lifted at the last.
		/// </summary>
		public void Finger(params Vector3[] _Screen)
		{
			// as GameWorld.Click does: the pointer is there one frame before it presses
			InputDevice.MousePosition = _Screen[0];
			World.Frames(1);
			for (int i = 0; i < _Screen.Length; i++)
			{
				Touches(i == 0 ? TouchPhase.Began : TouchPhase.Moved, _Screen[i]);
			}
			Touches(TouchPhase.Ended, _Screen[_Screen.Length - 1]);
			World.Frames(1);
		}

		/// <summary>
		/// A tap on the scene object at that world point.
		/// </summary>
		public void Tap(Vector3 _World)
		{
			Finger(Screen(_World));
		}

		/// <summary>
		/// The device's touches for one frame (the mouse follows the first); Ended lifts them.
		/// </summary>
		public void Touches(TouchPhase _Phase, params Vector3[] _Screen)
		{
			InputDevice.Touches.Clear();
			foreach (Vector3 p in _Screen)
			{
				InputDevice.Touches.Add(new Touch { position = p, phase = _Phase });
			}
			InputDevice.MousePosition = _Screen[0];
			InputDevice.SetMouseButton(0, _Phase != TouchPhase.Ended);
			World.Frames(1);
			if (_Phase == TouchPhase.Ended)
			{
				InputDevice.Touches.Clear();
			}
		}

		public void Seconds(float _Seconds)
		{
			World.Frames((int)Math.Ceiling(_Seconds / GameWorld.FRAME - 1e-4));
		}

		public void Dispose()
		{
			World.Dispose();
		}
	}
}
