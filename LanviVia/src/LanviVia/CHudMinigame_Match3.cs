/*
 * Runs a match-three minigame as a state machine over a CStoneField. OnUpdate carries out the
 * actions (filling the board, removing matches, reshuffling and hints), and PostUpdate advances a
 * state only once the field reports that its stones have stopped moving. A mouse click selects a
 * stone, and a second click or a drag onto an adjacent stone swaps the two. That swap either leads
 * to match removal and refilling, which repeats while refills create new matches, or is undone.
 * Setting PlayTime and CurrentPoints is what triggers the lose and win states: time counts down
 * from 165 s, and the game is won at 20000 points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanviVia {

	/// <summary>
	/// m_MatchState is changed only through SwitchState, which also logs each transition.
	/// </summary>
	public class CHudMinigame_Match3 : CGuiHudMinigameBase {

		private float                           m_fCurrentPoints;

		private float                           m_fTimeLeft;
		private float                           m_fWaitTime;

		private bool                            m_bHelpActive;

		private MatchState                      m_MatchState;
		private CStoneField                     m_StoneField;

		private List<Match>                     matches;
		private List<PossibleMatch>             possibleMatches;

		/// <summary>
		/// swap holds the cells of the last player swap. hint holds the cells of the hint currently
		/// on display.
		/// </summary>
		private Swap                            swap;
		private Swap                            hint;

		private CGuiProgessBar                  pointBar;
		private GameObject                      m_goGamefield;
		public CStone                           currentStone;
		private Camera                          m_camera;
		private Transform                       m_tSelection;

		private CHudTimeDisplay                 m_timeDisplay;

		private float                           m_fPointsNeeded = 20000.0f;
		private float                           m_fPointPerStone = 100;
		private float                           m_fTimeToSolve = 165.0f;

		private List<PlaceSuperStone> placeSuperStones = new List<PlaceSuperStone>();

		#region PROPERTIES(5)

		public float PlayTime {
			get { return m_fTimeLeft; }
			set {
				// Clamped at 0, so the lose check below matches exactly once the time runs out.
				// Every set also refreshes the time display, including while the minigame is being
				// initialised.
				m_fTimeLeft = Mathf.Max (0, value);

				//Play tick sound
				if ( m_fTimeLeft < 5.0f && !CAudioManager.Instance.IsPlaying( "mg_univ_timer_DDFK2" ) )
				{
					CAudioManager.Instance.Play( "mg_univ_timer_DDFK2", PlayType.Once );
				}

				if ( m_fTimeLeft <= 0.0f )
				{
					CAudioManager.Instance.Stop( "mg_univ_timer_DDFK2" );
					// Point you lost
					ChangeMinigameState( eMINIGAME_STATE.MG_LOOSE );
				}

				m_timeDisplay.SetTime( m_fTimeLeft );

			}
		}

		public float CurrentPoints {

			get { return m_fCurrentPoints; }
			set {

				m_fCurrentPoints = value;

				// The progress bar shows the fraction of the goal, for example 5000 points shows
				// 5000/20000 = 0.25.
				pointBar.SetProgressValue (m_fCurrentPoints/m_fPointsNeeded);

				if( m_fCurrentPoints >= m_fPointsNeeded)
				{
					ChangeMinigameState( eMINIGAME_STATE.MG_WIN);
				}

			}
		}
		#endregion PROPERTIES

		#region OVERRIDEN METHODS(10)

		public override void OnStart()
		{
			base.OnStart();

			hint = new Swap();
			swap = new Swap();

			// Queues two numbered variants for each of three feedback prefixes, six entries in
			// all.
			for ( int i = 1; i <= 2; ++i )
			{
				m_AudioFeedback.Add( string.Format( "mg02_{0:00}_jus 1", i ) );
				m_AudioFeedback.Add( string.Format( "mg02_{0:00}_pet 1", i ) );
				m_AudioFeedback.Add( string.Format( "mg02_{0:00}_bob 1", i ) );
			}

		}

		protected override void InitMinigameState(eMINIGAME_STATE state)	
		{
			switch (state)
			{
				case eMINIGAME_STATE.MG_INIT: 
					// Resets the timer to 165 s and the points to 0. Setting m_MatchState to INIT
					// makes the next OnUpdate build a fresh board.
					PlayTime = m_fTimeToSolve;
					m_MatchState = MatchState.INIT;
					m_StoneField.Clear ();
					CurrentPoints = 0;
					break;

				case eMINIGAME_STATE.MG_LOOSE:
					StopHint();
					break;
			}
			
		}
		// Use this for initialization
		public override void OnStartChild ()
		{
			base.OnStartChild();

			// The field is created here, so any PlayTime, CurrentPoints or field access has to
			// follow OnStartChild.
			m_StoneField = new CStoneField ();
			m_StoneField.m_minigame = this;

			pointBar = GameObject.FindObjectOfType<CGuiProgessBar>();
			pointBar.SetProgressValue( 0.0f );

			m_goGamefield = GameObject.Find("gamefield");
			// Lets the hitbox forward mouse input to MouseDown and MouseDrag on this instance.
			GameObject.FindObjectOfType<CMatch3Hitbox>().minigame = this;

			GameObject go = GameObject.Find ("Scn_HudMinigameBase");
			m_camera = go.GetComponent<Camera>();

			GameObject sel = GameObject.Find ("Selection");
			m_tSelection = sel.GetComponent<Transform>();

			m_timeDisplay = GameObject.FindObjectOfType<CHudTimeDisplay>();

			PlayTime = m_fTimeToSolve; //Set Timedisplay

		}

		public void MouseDown()
		{
			// Input is ignored outside the play state and while stones are being animated or
			// processed (see CanSwap).
			if ( GetMinigameState() != CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY )
			{
				return;
			}

			if ( CanSwap() )
			{
				if ( currentStone == null )
				{

					Ray r = m_camera.ScreenPointToRay(Input.mousePosition);
					RaycastHit2D[] hits = Physics2D.RaycastAll(r.origin, r.direction);

					for( int i=0; i<hits.GetLength(0); i++)
					{
						// currentStone is overwritten for each hit, so if no hit carries a CStone
						// it ends up null and nothing is selected.
						currentStone = hits[i].transform.GetComponent<CStone>();

						if (currentStone)
						{
							Vector3 v = m_tSelection.position;
							v.x = currentStone.gameObject.transform.position.x;
							v.y = currentStone.gameObject.transform.position.y;
							m_tSelection.position = v;

							CAudioManager.Instance.Play( "mg02_18_jeweled_select_DDFK2" );

							break;
						}
					}
				}
				else
				{
					Ray r = m_camera.ScreenPointToRay(Input.mousePosition);
					RaycastHit2D[] hits = Physics2D.RaycastAll(r.origin, r.direction);
					
					for( int i=0; i<hits.GetLength(0); i++)
					{
						CStone st = hits[i].transform.GetComponent<CStone>();
						
						if (st)
						{
							// The selection is cleared whether or not the swap happens, because
							// SwapStones silently ignores stones that are not adjacent.
							SwapStones(currentStone,st);
							break;
						}
					}
					currentStone=null;
				}

				if ( !currentStone )
				{
					Vector3 v = m_tSelection.position;
					// Moves the selection marker to (10000, 10000), far away from the board.
					v.x = 10000;
					v.y = 10000;
					m_tSelection.position = v;
				}

			}		
		}

		private bool CanSwap()
		{
			// Swaps are accepted only while the board is idle, with or without a hint showing.
			return m_MatchState == MatchState.WAITING || m_MatchState == MatchState.HINTING;
		}

		public void MouseDrag()
		{
			if ( GetMinigameState() != CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY )
			{
				return;
			}

			if ( CanSwap() )
			{
				if ( currentStone != null )
				{
					Ray r = m_camera.ScreenPointToRay(Input.mousePosition);
					RaycastHit2D[] hits = Physics2D.RaycastAll(r.origin, r.direction);
					
					for( int i=0; i<hits.GetLength(0); i++)
					{
						CStone st = hits[i].transform.GetComponent<CStone>();
			
						if (st)
						{
							// Hovering over the selected stone itself keeps the selection.
							// Reaching any other stone tries the swap and ends the drag.
							if (currentStone != st)
							{
								SwapStones( currentStone, st );
								currentStone = null;
							}
							break;
						}
					}

				}

				if ( !currentStone )
				{
					Vector3 v = m_tSelection.position;
					v.x = 10000;
					v.y = 10000;
					m_tSelection.position = v;
				}
			}
		}

		private void UnsetSwap()
		{
			// -1 falls outside any match whose coordinates are non-negative, so MatchHasSwapStone
			// finds nothing and later super stones are placed at random.
			swap.x1 = -1;
			swap.x2 = -1;
			swap.y1 = -1;
			swap.y2 = -1;
		}

		public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
		{

			base.OnGuiButtonReleased(_Button, _EventIdentifier);

			if (_EventIdentifier.Equals("HELP"))
			{				
				// Hints are shown only while m_bHelpActive is set. The help button is disabled, so
				// help can be switched on once, and a RESTART event switches it off again.
				m_bHelpActive = true;
				Restart(false);
				SetButtonEnabled( m_pBtnHelp, false ); //Make button disabled
				m_pBtnHelp.RenderActive = false;

			}
			else if (_EventIdentifier.Equals("RESTART"))
			{				
				m_bHelpActive = false;
			}
		}

		// Update is called once per frame
		public override void OnUpdate ()
		{
			base.OnUpdate();

			if ( GetMinigameState() != CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY )
			{
				return;
			}

			// The clock does not run while the board is first being built and dropped in.
			if ( m_MatchState != MatchState.INIT && m_MatchState != MatchState.INITING )
			{
				PlayTime -= Time.deltaTime;
			}

			switch (m_MatchState) 
			{
				case MatchState.WAITING:
				{
					if ( m_bHelpActive )
					{
						m_fWaitTime += Time.deltaTime;

						// After more than 5 s without a move, a hint is shown. Leaving WAITING
						// also stops this timer from counting further.
						if ( m_fWaitTime > 5.0f )
						{
							StartHint();

							SwitchState(MatchState.HINTING);

							m_fWaitTime = 0;
						}
					}
					break;
				}
				case MatchState.REMOVING_MATCHES:
				{
					CAudioManager.Instance.Play( "mg02_18_jeweled_dissolve1_DDFK2" );

					foreach (Match m in matches)
					{ 
						// A match longer than 3 produces a super stone of its type. It goes where
						// a swapped stone lies inside the match, or otherwise on a random cell in
						// the match's bounds; Range excludes its maximum, hence the +1.
						if (m.length > 3)
						{
							eSTONE type = m_StoneField.GetMatchType(m);

							m_StoneField.RemoveMatch(m);

							int[] sp = MatchHasSwapStone(m);
							if ( sp != null )
							{
								placeSuperStones.Add(new PlaceSuperStone(type, sp[0], sp[1]));
							}
							else
							{
								placeSuperStones.Add(new PlaceSuperStone(type, UnityEngine.Random.Range (m.startX, m.endX+1), UnityEngine.Random.Range (m.startY, m.endY+1)));
							}
							
						}
						else
						{
							m_StoneField.RemoveMatch(m);
						}

					}

					// Super stones are placed only after every removal, so they land on cells that
					// have already been cleared.
					m_StoneField.RemoveSuperMatches();

					foreach ( PlaceSuperStone placeStone in placeSuperStones )
					{
						CStone super = m_StoneField.PlaceSuperStone(placeStone.type, placeStone.x, placeStone.y);
						super.transform.parent = m_goGamefield.transform;
						// One cell is 165 units wide and 162 units high in the gamefield's local
						// space.
						super.transform.localPosition = new Vector3(super.x*165,super.y*162,0);
					}
					placeSuperStones.Clear();

					// Clears the swap so that cascades from later refills place their super stones
					// at random.
					UnsetSwap();
					SwitchState(MatchState.FILL);
					break;
				}
				case MatchState.INIT:
				{
					m_StoneField.Clear();
					
					List<CStone> upStones = m_StoneField.FillBoard(true);
					foreach (CStone s in upStones)
					{
						s.transform.parent = m_goGamefield.transform;
						// Each stone is placed 7 rows above its cell; INITING then waits in
						// PostUpdate until the field reports no stones moving.
						s.transform.localPosition = new Vector3(s.x * 165, ( s.y + 7 ) * 162, 0);
					}
					
					possibleMatches = m_StoneField.FindPossibleMatches();
					
					SwitchState(MatchState.INITING);
					break;
				}
				case MatchState.FILL:
				{
					List<CStone> moving = m_StoneField.FillHoles();

					// One list per column, with 7 columns assumed, so each stone's x must be in
					// the range 0 to 6.
					List<List<CStone>> newStones = new List<List<CStone>>( 7 );
					for (int i = 0; i < newStones.Capacity; i++) {
						newStones.Add(new List<CStone>( 7 ));
					}

					foreach (CStone s in moving)
					{
						newStones[s.x].Add(s);
						s.transform.parent = m_goGamefield.transform;
					}

					foreach (List<CStone> l in newStones)
					{
						for (int i = 0; i < l.Count; i++)
						{
							// Stones are stacked per column from row 7 upwards in the order
							// returned. For example, two stones in column 3 start at rows 7 and 8.
							l[i].transform.localPosition = new Vector3( l[i].x * 165, ( i + 7 ) * 162, 0 );
						}
					}

					possibleMatches = m_StoneField.FindPossibleMatches();

					SwitchState(MatchState.FILLING);
					break;
				}
				case MatchState.WAIT:
				{
					// With no possible move left, the board is rebuilt while the super stones are
					// kept. The loop tries at most 11 fills, since the check runs after each
					// attempt for counts 0 through 10, and stops early at the first fill that has
					// a move.
					if (possibleMatches.Count == 0)
					{
						//Get array of all current superstones;
						List<PlaceSuperStone> superstones = m_StoneField.GetAllSuperStones();

						m_StoneField.Clear ();

						int shuffleRepeats = 0;
						do
						{
							List<CStone> moving = m_StoneField.FillBoard(false);
							foreach (CStone s in moving)
							{
								s.transform.parent = m_goGamefield.transform;
								s.transform.localPosition = new Vector3(s.x * 165, ( s.y + 7 ) * 162, 0);
							}
							
							possibleMatches = m_StoneField.FindPossibleMatches();
	
							if(possibleMatches.Count > 0)
								break;			
	
						} while ( shuffleRepeats++ < 10 );

						// The saved super stones are put back at their cells, raised 7 rows like
						// the rest of the refill.
						foreach (PlaceSuperStone superstone in superstones)
						{
							CStone super = m_StoneField.PlaceSuperStone(superstone.type, superstone.x, superstone.y);
							super.transform.parent = m_goGamefield.transform;
							super.transform.localPosition = new Vector3(super.x*165,(super.y + 7 )*162,0);
						}

						SwitchState(MatchState.FILLING);
					} 
					else 
					{
						// possibleMatches is non-empty on this path, which StartHint relies on
						// when it picks a random entry.
						m_fWaitTime = 0;
						SwitchState(MatchState.WAITING);
					}
					break;
				}
			}

		}

		private int[] MatchHasSwapStone( Match m )
		{
			//Check if one of the two stones that have been swapped is within the (4 stone) match.
			if ((m.startX <= swap.x1 && swap.x1 <= m.endX) && (m.startY <= swap.y1 && swap.y1 <= m.endY))
				return new int[] {swap.x1, swap.y1};
			if ((m.startX <= swap.x2 && swap.x2 <= m.endX) && (m.startY <= swap.y2 && swap.y2 <= m.endY))
				return new int[] {swap.x2, swap.y2};

			return null;
		}

		public void SwapStones(CStone c1, CStone c2)
		{
			// Only orthogonal neighbours swap: (2,3) and (2,4) give a distance of 1, while the
			// diagonal (2,3) and (3,4) give 2 and are ignored.
			if ( Mathf.Abs( c1.x - c2.x ) + Mathf.Abs( c1.y - c2.y ) == 1 )
			{
				swap.x1 = c1.x;
				swap.y1 = c1.y;
				swap.x2 = c2.x;
				swap.y2 = c2.y;

				StopHint();

				m_StoneField.SwapStones(swap.x1, swap.y1, swap.x2, swap.y2);

				CAudioManager.Instance.Play( "mg02_18_jeweled_switch_DDFK2" );

				SwitchState(MatchState.SWAPPING);
			}
		}

		public void RevertSwap()
		{
			// Swapping the same two cells again puts the stones back.
			m_StoneField.SwapStones(swap.x1, swap.y1, swap.x2, swap.y2);
			CAudioManager.Instance.Play( "mg02_18_jeweled_swwrong_DDFK2" );
			UnsetSwap();
		}

		public override void PostUpdate()
		{
			base.PostUpdate();

			switch (m_MatchState)
			{
				case MatchState.INITING:
				{
					// PostUpdate only waits for movement to stop and then picks the next state;
					// the state's work is done by the next OnUpdate.
					if (!m_StoneField.StonesMoving())
					{
						SwitchState( MatchState.WAIT );
					}
					break;
				}
				case MatchState.SWAPPING:
				{
					if (!m_StoneField.StonesMoving())
					{
						matches = m_StoneField.FindMatches();
						// A swap that creates no match is undone and animated back through
						// REVERTING.
						if (matches.Count > 0)
						{
							SwitchState(MatchState.REMOVING_MATCHES);
						}
						else
						{
							RevertSwap();
							SwitchState(MatchState.REVERTING);
						}
					}
					break;
				}
				case MatchState.WAITING:
				case MatchState.HINTING:
				{
					// Stones starting to move while the board is idle are treated as a swap in
					// progress, and any hint is hidden.
					if ( m_StoneField.StonesMoving() )
					{
						StopHint();
						SwitchState(MatchState.SWAPPING);
					}
					break;
				}
				case MatchState.REVERTING:
				{
					if (!m_StoneField.StonesMoving())
					{
						SwitchState(MatchState.WAIT);
					}
					break;
				}
				case MatchState.FILLING: {
					if (!m_StoneField.StonesMoving())
					{
						// Refilled stones can form new matches, so removal and filling alternate
						// until a refill produces none.
						matches = m_StoneField.FindMatches();
						if (matches.Count > 0)
						{
							SwitchState(MatchState.REMOVING_MATCHES);
						}
						else
						{
							SwitchState(MatchState.WAIT);
						}
					}
					break;
				}
			}
		}

		private void StartHint()
		{
			// Picks one of the moves currently possible at random and shows it on the field.
			PossibleMatch pm = possibleMatches[ UnityEngine.Random.Range( 0, possibleMatches.Count ) ];

			hint.x1 = pm.swapX;
			hint.y1 = pm.swapY;
			hint.x2 = pm.swapX2;
			hint.y2 = pm.swapY2;

			m_StoneField.SetHint( hint, true );
		}

		private void StopHint()
		{
			// Hides the stored hint; the hint's coordinates are kept.
			m_StoneField.SetHint( hint, false );
		}

		#endregion OVERRIDDEN METHODS

		#region METHODS(3)

		public void AddPoints(float factor)
		{
			// Each unit of factor is worth 100 points, so reaching 20000 takes a total factor of
			// 200.
			CurrentPoints += m_fPointPerStone*factor;
		}
		private void SwitchState(MatchState state)
		{
			CDralaviaDebug.Log (state);
			m_MatchState = state;
		}
		#endregion METHODS

		#region TYPES(3)

		/// <summary>
		/// Records the type and cell of a super stone still to be placed, and is also used to save
		/// the existing super stones during a reshuffle.
		/// </summary>
		public struct PlaceSuperStone
		{
			public eSTONE type;
			public int x;
			public int y;

			public PlaceSuperStone( eSTONE t, int xx, int yy )
			{
				type = t;
				x = xx;
				y = yy;
			}

		}

		private enum MatchState
		{
			INIT,
			INITING,
			FILL,
			FILLING,
			WAIT,
			WAITING,
			HINTING,
			REMOVING_MATCHES,
			SWAPPING,
			REVERTING,
			
		}

		/// <summary>
		/// Two cell coordinates, used both for the player's swap and for the hint.
		/// </summary>
		public struct Swap{
			public int x1;
			public int y1;
			public int x2;
			public int y2;
		}

		#endregion TYPES
	}
}
