using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace GameTests
{
	/// <summary>
	/// The game started as the host starts it: a fresh engine and fresh game statics, a temporary
	/// folder holding the persistent data and a copy of the project's Assets, the scene folder
	/// Scenes/ (copied beside the test assembly), StartupScene loaded and frames run until the
	/// title runs. Input goes through the device as a player gives it.
	/// </summary>
	public class GameWorld : IDisposable
	{
		public const float FRAME = 1f / 30f;

		readonly string m_OldBase = EngineHost.BaseDirectory;
		readonly string m_OldPersistent = EngineHost.PersistentDataPath;
		readonly string m_OldScenes = EngineHost.ScenesFolder;
		readonly Action<string, string> m_OldLog = EngineHost.LogSink;

		public readonly string Root = Path.Combine(Path.GetTempPath(), "lanvivia-game-" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// Every log line of the run, "Level: message": the engine's (Log, Warning, Error) and the
		/// game's (Debug, Warning, Error).
		/// </summary>
		public readonly List<string> Log = new List<string>();

		public static string ScenesFolder
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Scenes"); }
		}

		/// <summary>
		/// The scene folder of this run, kept across Restart.
		/// </summary>
		public readonly string Scenes = ScenesFolder;

		/// <summary>
		/// _bBoot false leaves the engine fresh and empty, for tests that start elsewhere or write
		/// resources or saved data first (then call Boot). _Variant names a subfolder of Scenes/
		/// whose scene files stand over the shared ones in this run (other story content).
		/// </summary>
		public GameWorld(bool _bBoot = true, string _Variant = null)
		{
			foreach (string assets in FindAssets())
			{
				CopyFolder(assets, Path.Combine(Root, "Assets"));
			}
			if (_Variant != null)
			{
				Scenes = Path.Combine(Root, "Scenes");
				Directory.CreateDirectory(Scenes);
				foreach (string dir in new[] { ScenesFolder, Path.Combine(ScenesFolder, _Variant) })
				{
					foreach (string file in Directory.GetFiles(dir))
					{
						File.Copy(file, Path.Combine(Scenes, Path.GetFileName(file)), true);
					}
				}
			}
			Directory.CreateDirectory(Path.Combine(Root, "data"));
			Fresh();
			if (_bBoot)
			{
				Boot();
			}
		}

		/// <summary>
		/// The project's Assets and, over them, the tests' own (prefabs the tests bring).
		/// </summary>
		static List<string> FindAssets()
		{
			List<string> found = new List<string>();
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources")))
				{
					found.Insert(0, Path.Combine(d.FullName, "Assets"));
				}
			}
			return found;
		}

		static void CopyFolder(string _From, string _To)
		{
			Directory.CreateDirectory(_To);
			foreach (string file in Directory.GetFiles(_From))
			{
				File.Copy(file, Path.Combine(_To, Path.GetFileName(file)), true);
			}
			foreach (string dir in Directory.GetDirectories(_From))
			{
				CopyFolder(dir, Path.Combine(_To, Path.GetFileName(dir)));
			}
		}

		/// <summary>
		/// The engine and the game's statics as in a new process; the persistent data stays.
		/// </summary>
		void Fresh()
		{
			if (CDralaviaMasterManagerExists())
			{
				CDralaviaMasterManager.Instance.DestroyAllManagers();
			}
			EngineHost.Reset();
			ResetStatics();
			EngineHost.BaseDirectory = Root;
			EngineHost.PersistentDataPath = Path.Combine(Root, "data");
			EngineHost.ScenesFolder = Scenes;
			EngineHost.LogSink = (_Level, _Message) => Log.Add(_Level + ": " + _Message);
			CDralaviaDebug.RemoveLogEvent(GameLog);
			CDralaviaDebug.AddLogEvent(GameLog);
		}

		/// <summary>
		/// The game's own log (CDralaviaDebug), which a player writes to standard output.
		/// </summary>
		void GameLog(object _Obj, CDralaviaLogType _Type, CDralaviaLogLevel _Level)
		{
			Log.Add(_Level + ": " + _Obj);
		}

		static bool CDralaviaMasterManagerExists()
		{
			return typeof(CDralaviaMasterManager).GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) as CDralaviaMasterManager != null;
		}

		/// <summary>
		/// The game's statics that a run changes, back to their start values: cached instances of
		/// managers and engine objects, the flags and lists the boot and the menus set.
		/// </summary>
		static void ResetStatics()
		{
			const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Assembly assembly in new[] { typeof(CDralaviaDebug).Assembly, typeof(CLogic).Assembly, typeof(CBTGameInit).Assembly })
			{
				foreach (Type t in assembly.GetTypes())
				{
					if (t.ContainsGenericParameters)
					{
						continue;
					}
					foreach (FieldInfo f in t.GetFields(flags))
					{
						if (!f.IsLiteral && !f.IsInitOnly && (typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType) || typeof(CDralaviaManagerBase).IsAssignableFrom(f.FieldType)))
						{
							f.SetValue(null, null);
						}
					}
				}
			}
			foreach (Type t in new[] { typeof(CSingleton<CDralaviaLocaManager>), typeof(CSingleton<CDralaviaLocaXmlIO>), typeof(CSingleton<CDralaviaLocaBinaryIO>) })
			{
				SetStatic(t, "s_Instance", null);
			}
			((List<string>)typeof(CDralaviaLocaXmlIO).GetField("_AdditionalXmlPaths", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
			SetStatic(typeof(CBTGameInit), "smAmazonVersion", false);
			SetStatic(typeof(LanviVia.CLogicLoading), "countInstances", 0);
			SetStatic(typeof(LanviVia.CLogicLoading), "startingState", LanviVia.EGameState.MENU);
			SetStatic(typeof(LanviVia.CLogicLoading), "_params", new CLogicParams());
			SetStatic(typeof(LanviVia.CGameManager).Assembly.GetType("LanviVia.CMenuCredits"), "sbOpenWithAdvertisement", true);
			SetStatic(typeof(LanviVia.CGuiHUDAppirator), "appVisible", false);
			SetStatic(typeof(LanviVia.CGuiHUDAppirator), "appEnabled", false);
			SetStatic(typeof(LanviVia.CGuiHUDAppirator), "disableRatingTool", false);
			SetStatic(typeof(LanviVia.CGuiHUDPause), "m_bPaused", false);
			SetStatic(typeof(LanviVia.CLocationManager), "sm_bEditorUpdateEnabled", false);
			SetStatic(typeof(CGuiButton), "s_SfxPressDefault", null);
			SetStatic(typeof(CGuiButton), "s_bBlockedByOtherButtons", false);
			SetStatic(typeof(CGuiButton), "s_Priority", 0f);
			SetStatic(typeof(CGuiButton), "s_iPrioOverLimit", -999999);
			SetStatic(typeof(CGuiButton), "s_ButtonFilter", null);
			SetStatic(typeof(CGuiBackButton), "bBlockOtherBack", true);
			SetStatic(typeof(CGlobalsBase), "s_UsedLayers", new bool[16]);
			SetStatic(typeof(CInputManager), "s_Keyboard", null);
		}

		static void SetStatic(Type _Type, string _Field, object _Value)
		{
			_Type.GetField(_Field, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(null, _Value);
		}

		/// <summary>
		/// Loads StartupScene and runs frames until the title screen runs.
		/// </summary>
		public void Boot()
		{
			EngineHost.LoadScene("StartupScene");
			RunUntil(() => IsRunning("Scn_GuiTitle"));
		}

		/// <summary>
		/// Quits and starts the game again in a new engine; saved data stays.
		/// </summary>
		public void Restart()
		{
			Fresh();
			Boot();
		}

		public void Frames(int _Count)
		{
			EngineHost.Frames(_Count, FRAME);
		}

		public void RunUntil(Func<bool> _Done, int _MaxFrames = 600)
		{
			for (int i = 0; i < _MaxFrames; i++)
			{
				if (_Done())
				{
					return;
				}
				EngineHost.Frame(FRAME);
			}
			throw new TimeoutException("not reached within " + _MaxFrames + " frames; log tail:\n" + string.Join("\n", Log.GetRange(Math.Max(0, Log.Count - 20), Math.Min(20, Log.Count))));
		}

		/// <summary>
		/// The GUI logic of that scene, or null.
		/// </summary>
		public CLogicGui Gui(string _SceneName)
		{
			CLogicManager manager = CLogicManager.Instance;
			return manager == null ? null : manager.GetLogicBySceneName<CLogicGui>(_SceneName);
		}

		/// <summary>
		/// True when the GUI logic of that scene has started (its screen is there).
		/// </summary>
		public bool IsRunning(string _SceneName)
		{
			CLogicGui logic = Gui(_SceneName);
			return logic != null && logic.m_bStarted && logic.GuiScreens.Count > 0;
		}

		/// <summary>
		/// The button of that object name, a shown one first; null when there is none.
		/// </summary>
		public CGuiButton Button(string _Name)
		{
			CGuiButton found = null;
			foreach (CGuiButton button in UnityEngine.Object.FindObjectsOfType<CGuiButton>())
			{
				if (button.name == _Name && button.gameObject.activeInHierarchy)
				{
					if (button.IsVisible())
					{
						return button;
					}
					found = found ?? button;
				}
			}
			return found;
		}

		/// <summary>
		/// From the title: waits until Next is enabled, then holds the mouse button until the main
		/// menu runs.
		/// </summary>
		public void ToMainMenu()
		{
			RunUntil(() => Button("Btn_Next").Enabled);
			InputDevice.MousePosition = ScreenPosOf("Btn_Next");
			InputDevice.SetMouseButton(0, true);
			RunUntil(() => IsRunning("Scn_GuiMain"));
			InputDevice.SetMouseButton(0, false);
			Frames(2);
		}

		/// <summary>
		/// Screen position of the button's centre through its GUI camera.
		/// </summary>
		public Vector3 ScreenPosOf(string _Name)
		{
			CGuiButton button = Button(_Name);
			if (button == null)
			{
				throw new InvalidOperationException("no shown button " + _Name);
			}
			return button.GetScreen().GuiCamera.WorldToScreenPoint(button.transform.position);
		}

		/// <summary>
		/// The mouse moves onto the button, presses and releases, one frame each; then one more
		/// frame for what the release started.
		/// </summary>
		public void Click(string _Name)
		{
			Click(ScreenPosOf(_Name));
		}

		public void Click(Vector3 _ScreenPos)
		{
			InputDevice.MousePosition = _ScreenPos;
			EngineHost.Frame(FRAME);
			InputDevice.SetMouseButton(0, true);
			EngineHost.Frame(FRAME);
			InputDevice.SetMouseButton(0, false);
			EngineHost.Frame(FRAME);
			EngineHost.Frame(FRAME);
		}

		public void PressKey(KeyCode _Key)
		{
			InputDevice.SetKey(_Key, true);
			EngineHost.Frame(FRAME);
			InputDevice.SetKey(_Key, false);
			EngineHost.Frame(FRAME);
		}

		public bool Logged(string _Part)
		{
			return Log.Exists(l => l.Contains(_Part));
		}

		/// <summary>
		/// Writes Assets/Resources/_Relative of this run.
		/// </summary>
		public void WriteResource(string _Relative, string _Content)
		{
			string path = Path.Combine(Root, "Assets", "Resources", _Relative);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, _Content);
		}

		/// <summary>
		/// A sound prefab of that name and category whose clip lasts _Seconds.
		/// </summary>
		public void WriteSound(string _Name, AudioCategory _Category, float _Seconds)
		{
			WriteResource("Sounds/" + _Name + ".prefab",
				"{\"name\":\"" + _Name + "\",\"components\":[{\"type\":\"AudioSource\",\"playOnAwake\":false}," +
				"{\"type\":\"CCategorizedAudio\",\"m_AudioCategory\":\"" + _Category + "\"}]}");
			// a clip cannot be described, so the loaded prefab gets one (Resources keeps the asset)
			GameObject prefab = (GameObject)Resources.Load("Sounds/" + _Name);
			prefab.GetComponent<AudioSource>().clip = AudioClip.Create(_Name, (int)(_Seconds * 1000), 1, 1000, false);
		}

		public void Dispose()
		{
			if (CDralaviaMasterManagerExists())
			{
				CDralaviaMasterManager.Instance.DestroyAllManagers();
			}
			EngineHost.Reset();
			ResetStatics();
			EngineHost.BaseDirectory = m_OldBase;
			EngineHost.PersistentDataPath = m_OldPersistent;
			EngineHost.ScenesFolder = m_OldScenes;
			EngineHost.LogSink = m_OldLog;
			CDralaviaDebug.RemoveLogEvent(GameLog);
			Directory.Delete(Root, true);
		}
	}
}
