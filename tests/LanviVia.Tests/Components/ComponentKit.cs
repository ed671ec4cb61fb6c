using System;
using System.Collections.Generic;
using System.Reflection;
using Tk2dRuntimeTests;
using UnityEngine;

namespace ComponentTests
{
	/// <summary>
	/// Helpers for the scene component tests: descriptions written with ' for ", the game's texts,
	/// and calls into the game's internal components as their hosts make them.
	/// </summary>
	public static class Kit
	{
		public static GameObject Load(string _Json)
		{
			return EngineHost.LoadObjectDescription(_Json.Replace('\'', '"'));
		}

		public static void Scene(Tk2dWorld _World, string _Name, string _Objects)
		{
			_World.WriteScene(_Name, ("{'objects':[" + _Objects + "]}").Replace('\'', '"'));
		}

		/// <summary>
		/// Writes the text file the localisation reads and drops the loaded texts; disposing drops
		/// them again with the location and trigger managers' instances.
		/// </summary>
		public static IDisposable Texts(Tk2dWorld _World, params string[] _IdEngGer)
		{
			string xml = "<texts languages=\"eng;ger\">";
			for (int i = 0; i + 2 < _IdEngGer.Length; i += 3)
			{
				xml += "<text><id_text>" + _IdEngGer[i] + "</id_text><comment/><eng>" + _IdEngGer[i + 1] + "</eng><ger>" + _IdEngGer[i + 2] + "</ger></text>";
			}
			_World.WriteResource("Xml/texts.xml", xml + "</texts>");
			Cleanup cleanup = new Cleanup();
			cleanup.Dispose();
			return cleanup;
		}

		class Cleanup : IDisposable
		{
			public void Dispose()
			{
				foreach (Type t in new[] { typeof(CSingleton<CDralaviaLocaManager>), typeof(CSingleton<CDralaviaLocaXmlIO>) })
				{
					SetStatic(t, "s_Instance", null);
				}
				CDralaviaLocaXmlIO.XmlPath = "Assets/Resources/Xml/texts.xml";
				((List<string>)typeof(CDralaviaLocaXmlIO).GetField("_AdditionalXmlPaths", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
				SetStatic(typeof(LanviVia.CLocationManager), "sm_instance", null);
				SetStatic(typeof(LanviVia.CTriggerManager), "sm_instance", null);
			}
		}

		public static void SetStatic(Type _Type, string _Field, object _Value)
		{
			_Type.GetField(_Field, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, _Value);
		}

		public static object Call(object _Target, string _Method, params object[] _Args)
		{
			return _Target.GetType().GetMethod(_Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(_Target, _Args);
		}

		public static Component Get(GameObject _Object, string _TypeName)
		{
			foreach (Component c in _Object.GetComponents<Component>())
			{
				if (c.GetType().Name == _TypeName)
				{
					return c;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Records the events a dialog dispatches.
	/// </summary>
	public class CEventRecorder : IDralaviaEventListener
	{
		public readonly List<int> Events = new List<int>();

		public void OnDralaviaEvent(object _Source, int _EventId, object _Data)
		{
			Events.Add(_EventId);
		}
	}
}
