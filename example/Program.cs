// The host's part of the start. Unity would start the first scene (CSuMPreStartup, whose permission and
// licence-keyed expansion gate stays in force); runs begin behind it, at StartupScene, whose CBTGameInit
// boots the game. This program loads SCENES/StartupScene.json, runs the engine stand-in's frame loop and
// feeds the device from standard input, one command a line:
//   frames N | mouse X Y | down | up | click X Y | key NAME | quit
using System;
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
			Console.Error.WriteLine("usage: Example SCENES [FRAMES]");
			return 2;
		}
		EngineHost.ScenesFolder = args[0];
		int iFirstFrames = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 90;
		SceneManager.LoadScene("StartupScene");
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
				case "quit": EngineHost.Quit(); break;
				default: Console.Error.WriteLine("unknown command: " + strLine); break;
			}
		}
		return 0;
	}

	static Vector3 Point(string[] parts)
	{
		return new Vector3(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture), 0f);
	}

	static void Run(int iFrames)
	{
		for (int i = 0; i < iFrames && !EngineHost.QuitRequested; i++)
			EngineHost.Frame(FRAME);
	}
}
