using System.Collections.Generic;
using UnityEngine;

namespace Tk2dRuntimeTests
{
	/// <summary>
	/// Scene descriptions for GUI tests: an orthographic GUI camera (half height 384 on the
	/// 1024x768 screen, so one unit is one pixel and screen (512,384) is world (0,0)) with a
	/// CGuiScreen for the scene name, and elements under a "Menu" element at z 0.
	/// </summary>
	public static class GuiScenes
	{
		public static string Screen(string _SceneName, params string[] _Elements)
		{
			return "{\"objects\":[{\"name\":\"GuiCam\",\"position\":[0,0,-500]," +
				"\"components\":[{\"type\":\"Camera\",\"orthographic\":true,\"orthographicSize\":384},{\"type\":\"CGuiScreen\",\"m_SceneName\":\"" + _SceneName + "\"}]," +
				"\"children\":[{\"name\":\"Menu\",\"position\":[0,0,500],\"components\":[{\"type\":\"CGuiElement\"}],\"children\":[" + string.Join(",", _Elements) + "]}]}]}";
		}

		/// <summary>
		/// A 200x100 element of the given type at (x,y); _Fields are more component fields
		/// ("\"m_x\":1,..."), _Children more objects.
		/// </summary>
		public static string Element(string _Type, string _Name, float _X, float _Y, string _Fields = "", params string[] _Children)
		{
			string fields = "\"type\":\"" + _Type + "\",\"m_vSize\":[200,100]" + (_Fields.Length > 0 ? "," + _Fields : "");
			return "{\"name\":\"" + _Name + "\",\"position\":[" + F(_X) + "," + F(_Y) + ",0],\"components\":[{" + fields + "}],\"children\":[" + string.Join(",", _Children) + "]}";
		}

		public static string Button(string _Name, float _X, float _Y, string _Fields = "", params string[] _Children)
		{
			return Element("CGuiButton", _Name, _X, _Y, "\"m_EventIdentifier\":\"" + _Name + "\"" + (_Fields.Length > 0 ? "," + _Fields : ""), _Children);
		}

		public static string Image(string _Name)
		{
			return "{\"name\":\"" + _Name + "\",\"components\":[{\"type\":\"CGuiImage\"}]}";
		}

		static string F(float _Value)
		{
			return _Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Screen position of world position (x,y) through the GUI camera.
		/// </summary>
		public static Vector3 ScreenPos(float _X, float _Y)
		{
			return new Vector3(512 + _X, 384 + _Y, 0);
		}
	}

	/// <summary>
	/// A GUI logic recording the button calls it gets.
	/// </summary>
	public class CRecGuiLogic : CLogicGui
	{
		public static string s_Scene = "Scn_Test";
		public readonly List<string> Events = new List<string>();

		public CRecGuiLogic()
		{
			GuiScene = s_Scene;
		}

		public override void OnGuiButtonPressed(CGuiButton _Button, string _EventIdentifier) { Events.Add("pressed " + _EventIdentifier); }
		public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier) { Events.Add("released " + _EventIdentifier); }
		public override void OnGuiButtonTipped(CGuiButton _Button, string _EventIdentifier) { Events.Add("tipped " + _EventIdentifier); }
	}

	public static class Pointer
	{
		public static void MoveTo(Vector3 _ScreenPos)
		{
			InputDevice.MousePosition = _ScreenPos;
		}

		/// <summary>
		/// One frame with the mouse button going down (true) or up (false).
		/// </summary>
		public static void Button(bool _Down)
		{
			InputDevice.SetMouseButton(0, _Down);
			EngineHost.Frame(1f / 30f);
		}
	}
}
