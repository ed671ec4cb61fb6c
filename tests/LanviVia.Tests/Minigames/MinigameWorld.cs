using System;
using System.IO;
using GameTests;
using LanviVia;
using UnityEngine;

namespace MinigameTests
{
	/// <summary>
	/// The game booted with GameWorld and minigame NN started the way the main menu starts it
	/// (button "N" of the minigame list) or the way the menu's call does it (SwitchGameState with
	/// "GameStateMG_NN"). It runs on until the HUD plays and gives the HUD logic and device input.
	/// Each game brings its scene Scenes/mgNN.json and prefab Assets/Resources/prefabs/mgNN.prefab;
	/// the HUD scene Scn_HudMinigameBase (and Scn_HudPause for the pause menu) is shared.
	/// </summary>
	public class MinigameWorld : IDisposable
	{
		public const float FRAME = GameWorld.FRAME;

		public readonly GameWorld World;

		/// <summary>
		/// _bFromMenu: from the title to the main menu and its minigame button N; otherwise
		/// the menu's SwitchGameState call is made. _bToPlay: runs on through the instructions and
		/// the countdown until MG_PLAY (StartPlay). _Prepare runs after the boot, before the minigame
		/// starts (to write sounds or resources with World.WriteSound/WriteResource).
		/// </summary>
		public MinigameWorld(int _Id, bool _bFromMenu = false, bool _bToPlay = true, Action<GameWorld> _Prepare = null)
		{
			World = new GameWorld(false);
			World.Boot();
			if (_Prepare != null)
			{
				_Prepare(World);
			}
			if (_bFromMenu)
			{
				// the game keeps its own minigame button Btn_MG off; the scene's Btn_Minigames opens the list
				World.ToMainMenu();
				World.Click("Btn_Minigames");
				World.Click("Btn_MG" + _Id.ToString("00"));
			}
			else
			{
				CLogicMinigameBaseParams param = new CLogicMinigameBaseParams();
				param.m_Identifier = string.Format("GameStateMG_{0:00}", _Id);
				CGameManager.Instance.SwitchGameState(EGameState.MINIGAME, param);
			}
			World.RunUntil(() => Hud != null && Hud.m_bStarted && Hud.CurState >= CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY_TITLETAKE
				&& CLogicManager.Instance.GetLogic<CLogicMinigameBase>().IsMinigameReady);
			if (_bToPlay)
			{
				StartPlay();
			}
		}

		public CGuiHudMinigameBase Hud
		{
			get { return World.Gui("Scn_HudMinigameBase") as CGuiHudMinigameBase; }
		}

		public T HudAs<T>() where T : CGuiHudMinigameBase
		{
			return (T)Hud;
		}

		public CGuiHudMinigameBase.eMINIGAME_STATE State
		{
			get { return Hud.CurState; }
		}

		/// <summary>
		/// As a player skips: the fast-forward button during the instructions, a tap once the
		/// help-button take has run its second, then the countdown's frames until MG_PLAY.
		/// </summary>
		public void StartPlay()
		{
			if (State == CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY_TITLETAKE && Shown("Btn_FForward") != null)
			{
				World.Click("Btn_FForward");
			}
			World.RunUntil(() => State != CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY_TITLETAKE);
			Seconds(1.1f);
			if (State == CGuiHudMinigameBase.eMINIGAME_STATE.MG_DELAY_INITIAL_TAKE)
			{
				Tap(new Vector3(2, 2, 0));
			}
			World.RunUntil(() => State >= CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY);
			PlayStart = Time.time;
		}

		/// <summary>
		/// Time.time when StartPlay saw MG_PLAY.
		/// </summary>
		public float PlayStart;

		public void Frames(int _Count)
		{
			World.Frames(_Count);
		}

		/// <summary>
		/// Runs frames for that many seconds of game time.
		/// </summary>
		public void Seconds(float _Seconds)
		{
			World.Frames((int)Math.Ceiling(_Seconds / FRAME - 0.001f));
		}

		public void RunUntil(Func<bool> _Done, int _MaxFrames = 600)
		{
			World.RunUntil(_Done, _MaxFrames);
		}

		public void RunUntilState(CGuiHudMinigameBase.eMINIGAME_STATE _State, int _MaxFrames = 600)
		{
			World.RunUntil(() => State == _State, _MaxFrames);
		}

		/// <summary>
		/// The button of that name when it is shown and enabled, else null.
		/// </summary>
		public CGuiButton Shown(string _Button)
		{
			CGuiButton button = World.Button(_Button);
			return button != null && button.IsVisible() && button.Enabled ? button : null;
		}

		/// <summary>
		/// A HUD button (Btn_Next, Btn_Restart, Btn_pause ...) clicked with the mouse.
		/// </summary>
		public void Click(string _Button)
		{
			World.Click(_Button);
		}

		/// <summary>
		/// A finger down for one frame and up on the next, at that screen point; the mouse
		/// follows the finger as on a device.
		/// </summary>
		public void Tap(Vector3 _Screen)
		{
			Touch(_Screen, TouchPhase.Began, true);
			Touch(_Screen, TouchPhase.Ended, false);
			InputDevice.Touches.Clear();
			World.Frames(1);
		}

		/// <summary>
		/// Finger down at _From, moved in _Steps frames to _To and lifted there.
		/// </summary>
		public void Drag(Vector3 _From, Vector3 _To, int _Steps = 5)
		{
			Touch(_From, TouchPhase.Began, true);
			for (int i = 1; i <= _Steps; i++)
			{
				Touch(Vector3.Lerp(_From, _To, (float)i / _Steps), TouchPhase.Moved, true);
			}
			Touch(_To, TouchPhase.Ended, false);
			InputDevice.Touches.Clear();
			World.Frames(1);
		}

		void Touch(Vector3 _Screen, TouchPhase _Phase, bool _bDown)
		{
			InputDevice.Touches.Clear();
			InputDevice.Touches.Add(new Touch { position = _Screen, phase = _Phase });
			InputDevice.MousePosition = _Screen;
			InputDevice.SetMouseButton(0, _bDown);
			World.Frames(1);
		}

		/// <summary>
		/// The device held so that gravity reads this acceleration.
		/// </summary>
		public void Tilt(Vector3 _Acceleration)
		{
			InputDevice.Acceleration = _Acceleration;
		}

		/// <summary>
		/// Screen point of a world point through that camera (the game's, or Camera.main).
		/// </summary>
		public static Vector3 ScreenOf(Vector3 _World, Camera _Camera = null)
		{
			return (_Camera ?? Camera.main).WorldToScreenPoint(_World);
		}

		public GameObject Find(string _Path)
		{
			return GameObject.Find(_Path);
		}

		public void Dispose()
		{
			World.Dispose();
		}
	}
}
