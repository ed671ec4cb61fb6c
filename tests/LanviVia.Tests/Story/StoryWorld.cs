using System;
using LanviVia;
using UnityEngine;

namespace GameTests.Story
{
	/// <summary>
	/// The game booted with the scene folder Scenes/ merged with Scenes/Story/ (the story's own
	/// StartupScene, HUD, InsceneObjects and location scenes).
	/// </summary>
	public class StoryWorld : IDisposable
	{
		public readonly GameWorld World = new GameWorld(false, "Story");

		public StoryWorld(Action<GameWorld> _BeforeBoot = null)
		{
			if (_BeforeBoot != null)
			{
				_BeforeBoot(World);
			}
			World.Boot();
		}

		/// <summary>
		/// Quits and starts the game again in a new engine; saved data stays.
		/// </summary>
		public void Restart()
		{
			World.Restart();
		}

		public static bool Loaded(string _Scene)
		{
			return UnityEngine.SceneManagement.SceneManager.GetSceneByName(_Scene).isLoaded;
		}

		public static CGameManager Game { get { return CGameManager.Instance; } }
		public static CQuestController Quests { get { return CQuestController.Instance; } }
		public static CLocationManager Locations { get { return CLocationManager.Instance; } }

		public static CProfileData Profile
		{
			get { return CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile(); }
		}

		public static T Data<T>(int _Uid) where T : CDataObject
		{
			return CBaseDataHandler.GetDataObjectByUIDOrNull<T>(_Uid);
		}

		public static int TaskUid
		{
			get { return Quests.CurrentTask == null ? -1 : Quests.CurrentTask.uid; }
		}

		/// <summary>
		/// StartGame as the menu calls it, then frames until the location scene runs.
		/// </summary>
		public void Start(bool _bNew)
		{
			Game.StartGame(_bNew);
			World.RunUntil(() => Game.IsSceneReady);
		}

		/// <summary>
		/// A finger tap on the trigger's object, seen through the location camera.
		/// </summary>
		public void Tap(int _TriggerUid)
		{
			Vector3 screen = Locations.GetCurLocationCamUnityComponent().WorldToScreenPoint(Data<CSceneTrigger>(_TriggerUid).GameObject.transform.position);
			InputDevice.MousePosition = screen;
			World.Frames(1);
			foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Ended })
			{
				InputDevice.Touches.Clear();
				InputDevice.Touches.Add(new Touch { position = screen, phase = phase });
				World.Frames(1);
			}
			InputDevice.Touches.Clear();
		}

		public void Dispose()
		{
			World.Dispose();
		}
	}
}
