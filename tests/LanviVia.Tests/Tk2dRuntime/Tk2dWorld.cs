using System;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace Tk2dRuntimeTests
{
	/// <summary>
	/// A fresh engine with a 1024x768 screen, whose Assets/Resources and scene folder are temporary
	/// folders, and with the framework's static state back at its start values.
	/// </summary>
	public class Tk2dWorld : IDisposable
	{
		readonly string m_OldBase = EngineHost.BaseDirectory;
		readonly string m_OldScenes = EngineHost.ScenesFolder;
		public readonly string Root = Path.Combine(Path.GetTempPath(), "tk2druntime-test-" + Guid.NewGuid().ToString("N"));

		public Tk2dWorld()
		{
			EngineHost.Reset();
			Directory.CreateDirectory(Path.Combine(Root, "Assets", "Resources"));
			Directory.CreateDirectory(Path.Combine(Root, "Scenes"));
			EngineHost.BaseDirectory = Root;
			EngineHost.ScenesFolder = Path.Combine(Root, "Scenes");
			EngineHost.SetScreen(1024, 768);

			CGuiButton.SfxPressDefault = null;
			CGuiButton.BlockedByOtherButtons = false;
			CGuiButton.ButtonFilter = null;
			CGuiButton.s_iPrioOverLimit = -999999;
			CLogicShowError.FontName = string.Empty;
			SetStatic(typeof(CGlobalsBase), "s_UsedLayers", new bool[16]);
			SetStatic(typeof(CGuiBackButton), "bBlockOtherBack", true);
			SetStatic(typeof(CInputManager), "s_Keyboard", null);
		}

		static void SetStatic(Type _Type, string _Field, object _Value)
		{
			_Type.GetField(_Field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, _Value);
		}

		public void WriteResource(string _Relative, string _Content)
		{
			string path = Path.Combine(Root, "Assets", "Resources", _Relative);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, _Content);
		}

		public void WriteScene(string _Name, string _Json)
		{
			File.WriteAllText(Path.Combine(Root, "Scenes", _Name + ".json"), _Json);
		}

		public T AddManager<T>() where T : CDralaviaManagerBase, new()
		{
			return CDralaviaMasterManager.Instance.AddManager<T>(typeof(T).Name);
		}

		/// <summary>
		/// The audio settings prefab the audio manager loads: sounds under Sounds/, random
		/// containers under Sounds/AudioRandomContainer/.
		/// </summary>
		public void WriteAudioSettings()
		{
			WriteResource("Sounds/AudioPrefab.prefab",
				"{\"name\":\"AudioPrefab\",\"components\":[{\"type\":\"CAudioManagerSettings\"," +
				"\"m_PrefabPath\":\"Assets/Resources/Sounds/\",\"m_RandomContainerPath\":\"Assets/Resources/Sounds/AudioRandomContainer/\"}]}");
		}

		/// <summary>
		/// A sound prefab with an AudioSource playing a clip of the given length, and its category.
		/// </summary>
		public void WriteSound(string _Name, AudioCategory _Category, float _Seconds, float _Volume = 1.0f, bool _KeepGameObject = true)
		{
			WriteResource("Sounds/" + _Name + ".prefab",
				"{\"name\":\"" + _Name + "\",\"components\":[{\"type\":\"AudioSource\",\"playOnAwake\":false,\"volume\":" + _Volume.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}," +
				"{\"type\":\"CCategorizedAudio\",\"m_AudioCategory\":\"" + _Category + "\",\"m_KeepGameObject\":" + (_KeepGameObject ? "true" : "false") + "}]}");
			// a clip cannot be described, so the loaded prefab gets one (Resources keeps the asset)
			GameObject prefab = (GameObject)Resources.Load("Sounds/" + _Name);
			prefab.GetComponent<AudioSource>().clip = AudioClip.Create(_Name, (int)(_Seconds * 1000), 1, 1000, false);
		}

		public void WriteRandomContainer(string _Name, params string[] _Sounds)
		{
			WriteResource("Sounds/AudioRandomContainer/" + _Name + ".prefab",
				"{\"name\":\"" + _Name + "\",\"components\":[{\"type\":\"CRandomAudio\",\"m_SoundPrefabNames\":[\"" + string.Join("\",\"", _Sounds) + "\"]}]}");
		}

		/// <summary>
		/// The framework's managers in the order the game adds them: input, audio, GUI, logic; as
		/// in the game, buttons without a sound of their own sound the default "sfx_click".
		/// </summary>
		public void StartFramework()
		{
			WriteAudioSettings();
			WriteSound("sfx_click", AudioCategory.SoundEffects, 0.2f);
			CGuiButton.SfxPressDefault = "sfx_click";
			AddManager<CInputManager>();
			AddManager<CAudioManager>();
			AddManager<CGuiManager>();
			AddManager<CLogicManager>();
		}

		public void Dispose()
		{
			CDralaviaMasterManager.Instance.DestroyAllManagers();
			EngineHost.BaseDirectory = m_OldBase;
			EngineHost.ScenesFolder = m_OldScenes;
			EngineHost.Reset();
			Directory.Delete(Root, true);
		}
	}
}
