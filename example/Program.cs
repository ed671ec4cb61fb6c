// The host's part of the start. Unity would start the first scene (CSuMPreStartup, whose permission and
// licence-keyed expansion gate stays in force); runs begin behind it, at StartupScene, whose CBTGameInit
// boots the game, unless another first scene is named. This program loads SCENES/FIRST.json, runs the engine
// stand-in's frame loop and feeds the device from standard input, one command a line:
//   frames N | mouse X Y | down | up | click X Y | key NAME | touch X Y [X2 Y2] | lift | tap X Y
//   | tilt X Y Z | wheel D | pause | resume | permission grant|deny|block | show | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	const float FRAME = 1f / 30f;

	public static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: Example SCENES [FRAMES] [FIRST]");
			return 2;
		}
		EngineHost.ScenesFolder = args[0];
		int iFirstFrames = 90, iFrames;
		string strFirstScene = "StartupScene";
		for (int i = 1; i < args.Length; i++)
		{
			if (int.TryParse(args[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out iFrames)) iFirstFrames = iFrames;
			else strFirstScene = args[i];
		}
		SceneManager.LoadScene(strFirstScene);
		Run(iFirstFrames);
		string strLine;
		while (!EngineHost.QuitRequested && (strLine = Console.ReadLine()) != null)
		{
			string[] parts = strLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				continue;
			switch (parts[0])
			{
				case "frames": Run(int.Parse(parts[1], CultureInfo.InvariantCulture)); break;
				case "mouse": InputDevice.MousePosition = Point(parts); Run(1); break;
				case "down": InputDevice.SetMouseButton(0, true); Run(1); break;
				case "up": InputDevice.SetMouseButton(0, false); Run(1); break;
				case "click":
					InputDevice.MousePosition = Point(parts);
					Run(1);
					InputDevice.SetMouseButton(0, true);
					Run(1);
					InputDevice.SetMouseButton(0, false);
					Run(1);
					break;
				case "key":
					KeyCode eKey = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true);
					InputDevice.SetKey(eKey, true);
					Run(1);
					InputDevice.SetKey(eKey, false);
					Run(1);
					break;
				case "touch": Fingers(parts); Run(1); break;
				case "lift": Lift(); Run(2); break;
				case "tap":
					InputDevice.MousePosition = Point(parts);
					Run(1);
					Fingers(parts);
					Run(1);
					Lift();
					Run(2);
					break;
				case "tilt": InputDevice.Acceleration = new Vector3(F(parts, 1), F(parts, 2), F(parts, 3)); Run(1); break;
				case "wheel": InputDevice.MouseScrollDelta = new Vector2(0f, F(parts, 1)); Run(1); break;
				case "pause": EngineHost.Pause(true); Run(1); break;
				case "resume": EngineHost.Pause(false); Run(1); break;
				case "permission":
					int iAnswer = Array.IndexOf(new[] { "grant", "deny", "block" }, parts[1]);
					if (iAnswer < 0)
						goto default;
					NoodlePermissionGranter.Answer((NoodlePermissionGranter.EPermissionStatus)iAnswer);
					Run(1);
					break;
				case "show": Show(); break;
				case "quit": EngineHost.Quit(); break;
				default: Console.Error.WriteLine("unknown command: " + strLine); break;
			}
		}
		return 0;
	}

	static float F(string[] parts, int i)
	{
		return float.Parse(parts[i], CultureInfo.InvariantCulture);
	}

	static Vector3 Point(string[] parts)
	{
		return new Vector3(F(parts, 1), F(parts, 2), 0f);
	}

	// fingers down at the points, or moved there when already down; as on the phone the engine also
	// reports the first finger as the mouse
	static void Fingers(string[] parts)
	{
		List<Touch> touches = InputDevice.Touches;
		for (int i = 0; 2 * i + 2 < parts.Length; i++)
		{
			Vector2 p = new Vector2(F(parts, 2 * i + 1), F(parts, 2 * i + 2));
			if (i < touches.Count) touches[i] = new Touch { position = p, deltaPosition = p - touches[i].position, phase = TouchPhase.Moved };
			else touches.Add(new Touch { position = p, tapCount = 1, phase = TouchPhase.Began });
		}
		InputDevice.MousePosition = touches[0].position;
		InputDevice.SetMouseButton(0, true);
	}

	static void Lift()
	{
		List<Touch> touches = InputDevice.Touches;
		for (int i = 0; i < touches.Count; i++) touches[i] = new Touch { position = touches[i].position, phase = TouchPhase.Ended };
		InputDevice.SetMouseButton(0, false);
	}

	// what the screen shows: each active object that draws (a sprite, a text mesh, an enabled renderer; a
	// renderer switched off hides it) at its point on the screen of the first enabled camera that sees it
	static void Show()
	{
		Camera[] cameras = UnityEngine.Object.FindObjectsOfType<Camera>();
		foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
		{
			Renderer renderer = go.GetComponent<Renderer>();
			tk2dTextMesh textMesh = go.GetComponent<tk2dTextMesh>();
			tk2dBaseSprite sprite = go.GetComponent<tk2dBaseSprite>();
			if ((renderer == null && textMesh == null && sprite == null) || (renderer != null && !renderer.enabled))
				continue;
			Vector3 point = renderer != null ? renderer.bounds.center : go.transform.position;
			foreach (Camera camera in cameras)
			{
				Vector3 p = camera.WorldToScreenPoint(point);
				Rect r = camera.pixelRect;
				if (!camera.enabled || (camera.cullingMask & (1 << go.layer)) == 0 || p.x < r.x || p.x > r.x + r.width || p.y < r.y || p.y > r.y + r.height
					|| p.z < camera.nearClipPlane || p.z > camera.farClipPlane)
					continue;
				tk2dSpriteDefinition def = sprite != null ? sprite.GetCurrentSpriteDef() : null;
				string what = textMesh != null ? "text \"" + textMesh.text + "\"" : sprite != null ? "sprite " + (def != null ? def.name : "#" + sprite.spriteId) : renderer.GetType().Name;
				Console.WriteLine("show: " + PathOf(go.transform) + " " + Math.Round(p.x) + " " + Math.Round(p.y) + " " + what);
				break;
			}
		}
	}

	static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	static void Run(int iFrames)
	{
		for (int i = 0; i < iFrames && !EngineHost.QuitRequested; i++)
			EngineHost.Frame(FRAME);
	}
}
