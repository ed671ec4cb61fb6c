using System;
using System.Collections.Generic;
using System.Reflection;
using LanviVia;
using UnityEngine;
using Xunit;
using State = LanviVia.CGuiHudMinigameBase.eMINIGAME_STATE;

namespace MinigameTests
{
	/// <summary>
	/// prefabs/mg02 and mg18: the 6x6 board ("gamefield", a stone every 66 px), its hitbox, the
	/// stone factory with one plain and one super stone of each of the six types, the point bar
	/// and the time display. The player reads the board and swaps stones with the finger.
	/// </summary>
	public class Match3Tests
	{
		/// <summary>
		/// A swap of two neighbours and the runs it would make: their cells and longest length.
		/// </summary>
		class Move
		{
			public CStone A, B;
			public int Longest;
			public HashSet<(int, int)> Cells = new HashSet<(int, int)>();
		}

		static CStone[,] Board()
		{
			CStone[,] board = new CStone[6, 6];
			Transform field = GameObject.Find("gamefield").transform;
			foreach (CStone s in UnityEngine.Object.FindObjectsOfType<CStone>())
			{
				if (s.m_bActive && s.transform.parent == field)
				{
					board[s.x, s.y] = s;
				}
			}
			return board;
		}

		static List<Move> Moves()
		{
			CStone[,] board = Board();
			List<Move> moves = new List<Move>();
			for (int x = 0; x < 6; x++)
			{
				for (int y = 0; y < 6; y++)
				{
					foreach ((int, int) d in new[] { (1, 0), (0, 1) })
					{
						int x2 = x + d.Item1, y2 = y + d.Item2;
						if (x2 > 5 || y2 > 5)
						{
							continue;
						}
						eSTONE?[,] t = new eSTONE?[6, 6];
						foreach (CStone s in board)
						{
							t[s.x, s.y] = s.type;
						}
						t[x, y] = board[x2, y2].type;
						t[x2, y2] = board[x, y].type;
						Move m = new Move { A = board[x, y], B = board[x2, y2] };
						Runs(t, m);
						if (m.Longest >= 3)
						{
							moves.Add(m);
						}
					}
				}
			}
			return moves;
		}

		static void Runs(eSTONE?[,] _T, Move _Move)
		{
			for (int line = 0; line < 6; line++)
			{
				foreach (bool rows in new[] { true, false })
				{
					int start = 0;
					for (int i = 1; i <= 6; i++)
					{
						if (i < 6 && At(_T, rows, line, i) == At(_T, rows, line, start))
						{
							continue;
						}
						if (i - start >= 3)
						{
							_Move.Longest = Math.Max(_Move.Longest, i - start);
							for (int k = start; k < i; k++)
							{
								_Move.Cells.Add(rows ? (k, line) : (line, k));
							}
						}
						start = i;
					}
				}
			}
		}

		static eSTONE? At(eSTONE?[,] _T, bool _bRow, int _Line, int _I)
		{
			return _bRow ? _T[_I, _Line] : _T[_Line, _I];
		}

		static string MatchState(MinigameWorld _Mg)
		{
			return typeof(CHudMinigame_Match3).GetField("m_MatchState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_Mg.Hud).ToString();
		}

		static void WaitIdle(MinigameWorld _Mg)
		{
			_Mg.RunUntil(() => _Mg.State != State.MG_PLAY || MatchState(_Mg) == "WAITING" || MatchState(_Mg) == "HINTING");
		}

		static Vector3 ScreenOf(CStone _Stone)
		{
			return MinigameWorld.ScreenOf(_Stone.transform.position, GameObject.Find("Scn_HudMinigameBase").GetComponent<Camera>());
		}

		/// <summary>
		/// The finger goes down on one stone and slides onto the other.
		/// </summary>
		static void Swipe(MinigameWorld _Mg, Move _Move)
		{
			_Mg.Drag(ScreenOf(_Move.A), ScreenOf(_Move.B), 2);
		}

		static float Points(MinigameWorld _Mg)
		{
			return _Mg.HudAs<CHudMinigame_Match3>().CurrentPoints;
		}

		static string TimeShown()
		{
			Transform time = GameObject.Find("Time").transform;
			Func<int, string> digit = i => time.GetChild(i).GetComponent<tk2dTextMesh>().text;
			return digit(0) + digit(1) + ":" + digit(3) + digit(4);
		}

		/// <summary>
		/// Loses a round by letting the 165 s run out (in half-second frames; the board's first
		/// settling has already used some of them) and waits for its popup.
		/// </summary>
		static void LetTimeRunOut(MinigameWorld _Mg)
		{
			WaitIdle(_Mg);
			int frames = 0;
			for (; _Mg.State == State.MG_PLAY && frames < 340; frames++)
			{
				EngineHost.Frame(0.5f);
			}
			Assert.InRange(frames, 300, 332);
			Assert.Equal(State.MG_LOOSE, _Mg.State);
			_Mg.RunUntilState(State.MG_LOOSE_POPUP, 90);
		}

		[Fact]
		public void SwipingMatchesScoresUpTo20000PointsAndWins()
		{
			using (MinigameWorld mg = new MinigameWorld(2))
			{
				Assert.Equal("02:45", TimeShown());
				for (int move = 0; move < 150 && mg.State == State.MG_PLAY; move++)
				{
					WaitIdle(mg);
					if (mg.State != State.MG_PLAY)
					{
						break;
					}
					float before = Points(mg);
					Swipe(mg, Moves()[0]);
					WaitIdle(mg);
					Assert.True(Points(mg) >= before + 300);
				}
				Assert.Equal(State.MG_WIN, mg.State);
				Assert.True(Points(mg) >= 20000);
				mg.RunUntilState(State.MG_WIN_POPUP, 90);
			}
		}

		[Fact]
		public void TimeRunningOutLoses()
		{
			using (MinigameWorld mg = new MinigameWorld(18))
			{
				LetTimeRunOut(mg);
				Assert.Equal("00:00", TimeShown());
			}
		}

		[Fact]
		public void TimeRunningOutWhileTheBoardRefillsLoses()
		{
			using (MinigameWorld mg = new MinigameWorld(2))
			{
				WaitIdle(mg);
				EngineHost.Frame(mg.HudAs<CHudMinigame_Match3>().PlayTime - 1f);
				SwipeToRemoval(mg, Moves()[0]);
				// the time runs out with holes on the board
				EngineHost.Frame(1f);
				Assert.Equal(State.MG_LOOSE, mg.State);
				mg.RunUntilState(State.MG_LOOSE_POPUP, 90);
			}
		}

		[Fact]
		public void TapTapOnASwapWithoutARunSwapsBackForNothing()
		{
			using (MinigameWorld mg = new MinigameWorld(2))
			{
				WaitIdle(mg);
				float points = Points(mg);
				CStone[,] board = Board();
				List<Move> matching = Moves();
				CStone a = null, b = null;
				for (int x = 0; x < 5 && a == null; x++)
				{
					for (int y = 0; y < 6; y++)
					{
						if (board[x, y].type != board[x + 1, y].type && !matching.Exists(m => m.A == board[x, y] && m.B == board[x + 1, y]))
						{
							a = board[x, y];
							b = board[x + 1, y];
							break;
						}
					}
				}
				int ax = a.x;
				mg.Tap(ScreenOf(a));
				Assert.Equal((Vector2)a.transform.position, (Vector2)GameObject.Find("Selection").transform.position);
				mg.Tap(ScreenOf(b));
				Assert.Equal(ax + 1, a.x);
				WaitIdle(mg);
				Assert.Equal(ax, a.x);
				Assert.Equal(ax + 1, b.x);
				Assert.Equal(points, Points(mg));
			}
		}

		/// <summary>
		/// Swipes and runs on to the removal of the runs (before the holes fill).
		/// </summary>
		static void SwipeToRemoval(MinigameWorld _Mg, Move _Move)
		{
			Swipe(_Mg, _Move);
			_Mg.RunUntil(() => MatchState(_Mg) == "FILL");
		}

		/// <summary>
		/// True when the stone lies in a run after the move (where the swap puts it).
		/// </summary>
		static bool Moves(Move _Move, CStone _Stone)
		{
			return _Move.Cells.Contains(Landing(_Move, _Stone));
		}

		static (int x, int y) Landing(Move _Move, CStone _Stone)
		{
			CStone to = _Move.A == _Stone ? _Move.B : _Move.B == _Stone ? _Move.A : _Stone;
			return (to.x, to.y);
		}

		static CStone SuperAt(int _X, int _Y)
		{
			CStone s = Board()[_X, _Y];
			return s != null && s.super ? s : null;
		}

		/// <summary>
		/// Before each removal of runs (the swap's and the refills'), the super stones in a run
		/// and the plain stones of the 3x3 block around them; after it, whether those are gone.
		/// True when a super stone was in a run.
		/// </summary>
		static bool RemovalsUntilIdle(MinigameWorld _Mg)
		{
			bool bBlasted = false;
			while (true)
			{
				_Mg.RunUntil(() => _Mg.State != State.MG_PLAY || MatchState(_Mg) == "REMOVING_MATCHES" || MatchState(_Mg) == "WAITING");
				if (MatchState(_Mg) != "REMOVING_MATCHES")
				{
					return bBlasted;
				}
				CStone[,] board = Board();
				eSTONE?[,] types = new eSTONE?[6, 6];
				foreach (CStone s in board)
				{
					types[s.x, s.y] = s.type;
				}
				Move runs = new Move();
				Runs(types, runs);
				List<CStone> block = new List<CStone>();
				foreach (CStone super in board)
				{
					if (super.super && runs.Cells.Contains((super.x, super.y)))
					{
						foreach (CStone s in board)
						{
							// a super stone's pool may hand it out again at once, for a new run of four
							if (!s.super && Math.Abs(s.x - super.x) <= 1 && Math.Abs(s.y - super.y) <= 1)
							{
								block.Add(s);
							}
						}
					}
				}
				_Mg.Frames(1);
				Assert.All(block, s => Assert.False(s.m_bActive));
				bBlasted |= block.Count > 0;
			}
		}

		[Fact]
		public void ARunOfFourLeavesASuperStoneThatClearsItsBlock()
		{
			bool bMade = false, bBlasted = false;
			// the board, on the engine's time-seeded random, sometimes scores the 20000 points first: then a new round
			for (int round = 0; round < 3 && !(bMade && bBlasted); round++)
			{
				using (MinigameWorld mg = new MinigameWorld(2))
				{
					while (!(bMade && bBlasted) && mg.State == State.MG_PLAY)
					{
						WaitIdle(mg);
						List<Move> moves = Moves();
						CStone super = null;
						foreach (CStone s in Board())
						{
							super = s.super ? s : super;
						}
						// until one is made, a run of four or more of plain stones; else a run through a super stone
						Move four = bMade ? null : moves.Find(m => m.Longest >= 4 && !m.A.super && !m.B.super);
						if (four != null)
						{
							CStone a = four.A, b = four.B;
							int ax = a.x, ay = a.y, bx = b.x, by = b.y;
							SwipeToRemoval(mg, four);
							// on the swapped cell, of the type that came there
							CStone made = SuperAt(ax, ay) ?? SuperAt(bx, by);
							Assert.NotNull(made);
							Assert.Equal(made.x == ax && made.y == ay ? b.type : a.type, made.type);
							bMade = true;
						}
						else
						{
							Swipe(mg, (super == null ? null : moves.Find(m => Moves(m, super))) ?? moves[0]);
						}
						bBlasted |= RemovalsUntilIdle(mg);
					}
				}
			}
			Assert.True(bMade && bBlasted);
		}

		[Fact]
		public void HelpAfterThreeLossesBlinksAPossibleSwapAfterFiveIdleSeconds()
		{
			using (MinigameWorld mg = new MinigameWorld(18))
			{
				for (int loss = 1; loss <= 3; loss++)
				{
					LetTimeRunOut(mg);
					Assert.Equal(loss == 3, HudHelp.Shown);
					if (loss < 3)
					{
						mg.Click("Btn_Restart");
						mg.StartPlay();
					}
				}
				mg.Seconds(0.5f);
				HudHelp.Click(mg);
				mg.StartPlay();
				WaitIdle(mg);
				mg.Seconds(4.5f);
				Assert.Equal("WAITING", MatchState(mg));
				mg.Seconds(1f);
				List<CStone> hinted = new List<CStone>();
				foreach (CStone s in Board())
				{
					if (s.isHinting)
					{
						hinted.Add(s);
					}
				}
				Assert.Equal(2, hinted.Count);
				Assert.Contains(Moves(), m => (m.A == hinted[0] && m.B == hinted[1]) || (m.A == hinted[1] && m.B == hinted[0]));
				// the hinted stones blink
				mg.Seconds(0.5f);
				Assert.True(hinted[0].GetComponent<tk2dSprite>().color.a < 1f);
				Swipe(mg, Moves()[0]);
				foreach (CStone s in Board())
				{
					Assert.False(s.isHinting);
				}
			}
		}
	}
}
