/*
 * A vertical jumping minigame. The jumping entity climbs platforms taken from a player pool.
 * Background fillers are stacked above the camera, and after maxFiller of them the middle piece is
 * placed, then the end piece. Platforms stop being generated once one would reach the end.
 * Minigame id 10 and other ids differ in platform gaps and sounds, and only id 20 adds enemy
 * platforms. Help mode scales gaps to two thirds and enemy chance to one third. Reset rebuilds
 * everything from the camera at the origin and is called on start, on MG_INIT and by help.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LanviVia {
internal class CHudMinigame_JumpUp : CGuiHudMinigameBase
{
	private CFillerPool		m_fillerPool;
	private CPlayerPool		m_playerPool;
    private CPlayerPool       m_enemyPool;
	private CJumpingEntity	m_jumpingEntity;

	private GameObject		m_goBackground;
	private GameObject		m_goPlayers;
	private Camera			m_mgCamera;

	/// <summary>
	/// The number of fillers stacked before the middle or end piece is placed.
	/// </summary>
	private int maxFiller = 20;
	private int fillerAdded;
	private GameObject m_goMiddle;
	private GameObject m_goEnd;

    /// <summary>
    /// START until the middle piece is placed, then MIDDLE.
    /// </summary>
    private eSTATE state;
	private enum eSTATE{
		START,
		MIDDLE,
		END
	}

	private bool m_bHelpActive;
	private bool generateMorePlayer = true;

	/// <summary>
	/// The range of vertical gaps between consecutive platforms, before the help scaling.
	/// </summary>
	private float m_fMinPlayerDiff, m_fMaxPlayerDiff;
	private string[] m_sJumpSounds = new string[4];
	private string m_sMissSound;
    private float m_enemyProbability = .6f;
	/// <summary>
	/// Keeps the screen sleep timeout so OnEnd can restore it after this minigame disables sleep.
	/// </summary>
	private int m_fSleepTimeout;

    public float EndY { get{ return m_goEnd.transform.position.y;} }

    public override void OnStart()
    {
        base.OnStart();

        // Id 10 uses gaps of 6.5 to 9.5. Other ids use 8.5 to 10.5 and add the feedback names
        // "mg20_01_jb" and "mg20_02_jb".
        if(m_Params.iMinigameId == 10) {
            m_fMinPlayerDiff = 6.5f;
            m_fMaxPlayerDiff = 9.5f;

            m_sJumpSounds[0] = "mg10_doodle_jump_hit1_DDFK2";
            m_sJumpSounds[1] = "mg10_doodle_jump_hit2_DDFK2";
            m_sJumpSounds[2] = "mg10_doodle_jump_hit3_DDFK2";
            m_sJumpSounds[3] = "mg10_doodle_jump_hit4_DDFK2";

            m_sMissSound = "mg10_doodle_jump_miss_DDFK2";
        } else {
            m_fMinPlayerDiff = 8.5f;
            m_fMaxPlayerDiff = 10.5f;

            m_sJumpSounds[0] = "mg20_doodle_jump_hit1_DDFK2";
            m_sJumpSounds[1] = "mg20_doodle_jump_hit2_DDFK2";
            m_sJumpSounds[2] = "mg20_doodle_jump_hit3_DDFK2";
            m_sJumpSounds[3] = "mg20_doodle_jump_hit4_DDFK2";

            m_sMissSound = "mg20_doodle_jump_miss_DDFK2";

            for(int i = 1; i <= 2; i++)
                m_AudioFeedback.Add(string.Format("mg20_{0:00}_jb", i));
        }

        // Reset uses the pools, camera, entity and middle and end objects assigned in
        // OnStartChild, so those must exist first.
        Reset();

		m_fSleepTimeout = Screen.sleepTimeout;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public override void OnStartChild()
    {
        base.OnStartChild();

		GameObject goLocalObjectPool = GameObject.Find("InactivePoolObjects");
		
		m_fillerPool = new CFillerPool();
		m_fillerPool.m_goInactiveParent = goLocalObjectPool;
		
		//Initialize PlayerPool
		m_playerPool = new CPlayerPool(true);
		m_playerPool.m_goInactiveParent = goLocalObjectPool;

        // The enemy pool exists only for id 20. With other ids it is null, and enemy spawning and
        // freeing are skipped.
        if(m_Params.iMinigameId == 20) {
            m_enemyPool = new CPlayerPool(false);
            m_enemyPool.m_goInactiveParent = goLocalObjectPool;
        }

		//Find GameObjects
		m_goMiddle = 		GameObject.Find("middle");
		m_goEnd = 			GameObject.Find("end");

		state = eSTATE.START;
		
		//JumpingEntity
		m_jumpingEntity = Object.FindObjectOfType<CJumpingEntity>();
		m_jumpingEntity.Minigame = this;
		m_mgCamera = m_jumpingEntity.m_camera;
		
		//Background
		m_goBackground = GameObject.Find("Background");
		m_goPlayers = GameObject.Find("Players");
    }
    
    public override void OnEnd()
    {
        base.OnEnd();

		Screen.sleepTimeout = m_fSleepTimeout;
    }

	public void PlayHit()
	{
			// The int overload of Random.Range excludes its upper bound, so index 0 to 3 is
			// picked.
			PlayMGSfx(m_sJumpSounds[Random.Range(0, m_sJumpSounds.Length)]);
	}

    #region Player
	/// <summary>
	/// Places the first platform at (0, -8). It then keeps adding a platform above the highest
	/// child, at random x from -15 to 15, until one reaches camera y + 15. After Reset the camera
	/// is at 0. With gaps of 6.5 to 9.5 from -8, three or four more platforms are added.
	/// </summary>
	private void InitPlayer()
	{	
		if(m_fMaxPlayerDiff == 0)
			return;
		
		//Init second player for start
		GameObject player = m_playerPool.getPlayer();

		player.transform.parent = m_goPlayers.transform;

		Vector3 playerPos = player.transform.localPosition;
		playerPos.x = 0;
		playerPos.y = -8;
		
		player.transform.localPosition = playerPos;
		
		float y = -100;
		do {
			float maxY = -100;
			int i;
			for(i = m_goPlayers.transform.childCount-1; i >= 0; i--)
			{
				var child = m_goPlayers.transform.GetChild(i);
				if(child.localPosition.y > maxY)maxY = child.localPosition.y;
			}
			
			GameObject newPlayer = m_playerPool.getPlayer();

			newPlayer.transform.parent = m_goPlayers.transform;
			
			Vector3 playerNewPos = newPlayer.transform.localPosition;
			playerNewPos.x = Random.Range(-15f, 15f);
			playerNewPos.y = maxY + Random.Range(m_fMinPlayerDiff * (m_bHelpActive?0.66666667f:1), m_fMaxPlayerDiff * (m_bHelpActive ? 0.66666667f : 1));
			
			newPlayer.transform.localPosition = playerNewPos;

			y = playerNewPos.y;
			
		}while(y < m_mgCamera.transform.position.y + 15);

	}

	/// <summary>
	/// MG_INIT rebuilds the level. MG_LOOSE only plays the miss sound.
	/// </summary>
	protected override void InitMinigameState(eMINIGAME_STATE state)
	{
		switch(state)
		{
			case eMINIGAME_STATE.MG_INIT:
				Reset();
				break;
			case eMINIGAME_STATE.MG_LOOSE:
				PlayMGSfx(m_sMissSound);
				break;
			case eMINIGAME_STATE.MG_PLAY:
				break;
		}
	}
    #endregion

    public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
	{
        // RESTART clears help before the base restarts the round, whose MG_INIT reads the flag.
        if(_EventIdentifier.Equals("RESTART"))
            m_bHelpActive = false;
        base.OnGuiButtonReleased(_Button, _EventIdentifier);
		// Help restarts the round with smaller gaps and disables the help button, so help can only
		// be taken once until RESTART clears the flag.
		if(_EventIdentifier.Equals("HELP"))
		{
			m_bHelpActive = true;
			Restart(false);
            CGuiLogicBase.SetButtonEnabled(m_pBtnHelp, false);
            m_pBtnHelp.RenderActive = false;
        }
    }
	
	
	/// <summary>
	/// Stacks fillers edge to edge. Each new centre is the top centre plus the top segment's half
	/// height plus the new segment's half height. With 9.95 on both and a top at 0, the new centre
	/// is 19.9. This repeats until a centre reaches camera y + 15, and each filler counts toward
	/// maxFiller.
	/// </summary>
	private void InitBackground()
	{
		//Create and init Background
		float y = -100;
		do {
			float maxY = -100;
			float halfHeight = 0;
			int i;
			for(i = m_goBackground.transform.childCount-1; i >= 0; i--)
			{
				var child = m_goBackground.transform.GetChild(i);
				if(child.localPosition.y > maxY) {
					maxY = child.localPosition.y;
					halfHeight = child.GetComponentInChildren<CBackground>().halfHeight;
				}
			}
			
			GameObject newBackground = m_fillerPool.getFiller();

			newBackground.transform.parent = m_goBackground.transform;
			
			Vector3 bgNewPos = newBackground.transform.localPosition;
			bgNewPos.y = maxY + halfHeight + newBackground.GetComponentInChildren<CBackground>().halfHeight;
			newBackground.transform.localPosition = bgNewPos;

			y = bgNewPos.y;
			fillerAdded++;
			
		}while(y < m_mgCamera.transform.position.y + 15);
	}

    public override void OnUpdate()
	{
        base.OnUpdate();

		// Entity movement, background and platforms advance only while playing.
		if(GetMinigameState() != eMINIGAME_STATE.MG_PLAY)
			return;
		
		m_jumpingEntity.OnUpdate();
		
		updateBackground();
		
		if(generateMorePlayer)//When at End Position of Minigame then generate no more Player
			UpdatePlayer();
	}

	/// <summary>
	/// Adds at most one piece per frame when the top segment's centre is below camera y + 25.
	/// Fillers are added until maxFiller. After that, START moves the middle object on top, resets
	/// the count and switches to MIDDLE. In MIDDLE the end object is moved on top and the count is
	/// reset again, while the state stays MIDDLE.
	/// </summary>
	private void updateBackground()
	{
		float maxY = -100;
		float halfHeight = 0;
		int i;
		for(i = m_goBackground.transform.childCount-1; i >= 0; i--)
		{
			var child = m_goBackground.transform.GetChild(i);
			if(child.localPosition.y > maxY) {
				maxY = child.localPosition.y;
				halfHeight = child.GetComponentInChildren<CBackground>().halfHeight;
			}
		}
		
		if(maxY < m_mgCamera.transform.position.y + 25)
		{
			if(fillerAdded < maxFiller)
			{
				GameObject newBackground = m_fillerPool.getFiller();
				
				newBackground.transform.parent = m_goBackground.transform;
				
				Vector3 bgNewPos = newBackground.transform.localPosition;
				bgNewPos.y = maxY + halfHeight + newBackground.GetComponentInChildren<CBackground>().halfHeight;
				newBackground.transform.localPosition = bgNewPos;
				
				fillerAdded++;
			}
			else
			{
				switch(state)
				{
					case eSTATE.START:
						GameObject newBackground = m_goMiddle;
						
						newBackground.transform.parent = m_goBackground.transform;
						
						Vector3 bgNewPos = newBackground.transform.localPosition;
						bgNewPos.y = maxY + halfHeight + newBackground.GetComponentInChildren<CBackground>().halfHeight;
						newBackground.transform.localPosition = bgNewPos;
						
						fillerAdded = 0;
						
						state = eSTATE.MIDDLE;
						break;
					case eSTATE.MIDDLE:
						newBackground = m_goEnd;
						
						newBackground.transform.parent = m_goBackground.transform;
						
						bgNewPos = newBackground.transform.localPosition;
						bgNewPos.y = maxY + halfHeight + newBackground.GetComponentInChildren<CBackground>().halfHeight;
						newBackground.transform.localPosition = bgNewPos;
						
						fillerAdded = 0;
						break;
				}
			}
		}
	}

	public void Reset()
	{
		m_mgCamera.transform.position = Vector3.zero;
		m_jumpingEntity.Reset();

		// The end piece is parked at y 10000, so the end check in UpdatePlayer cannot stop
		// platform generation before the end is actually placed.
		m_goMiddle.transform.position = new Vector3(0, -100, -78);//Init Values before they will be used
		m_goEnd.transform.position = new Vector3(0, 10000, -78);

		m_goEnd.transform.parent = GameObject.Find("InactivePoolObjects").transform;

		fillerAdded = 0;
		generateMorePlayer = true;

		state = eSTATE.START;

		// Pools are freed before the background and platforms are rebuilt from the origin.
		m_playerPool.FreeAll();
		m_fillerPool.FreeAll();

        if(m_enemyPool != null)
            m_enemyPool.FreeAll();

		InitBackground();
		InitPlayer();
	}

	/// <summary>
	/// Finds the highest platform, skipping drop triggers, and adds one when it is below camera y +
	/// 15.
	/// </summary>
	private void UpdatePlayer()
	{
		float maxY = -100;
		float x = 0;
		int i;
		for(i = m_goPlayers.transform.childCount-1; i >= 0; i--)
		{
			var child = m_goPlayers.transform.GetChild(i);

            if(child.GetComponent<CDropTrigger>() != null)
                continue;

			if(child.localPosition.y > maxY) {
				maxY = child.localPosition.y;
				x = child.localPosition.x;
            }
		}
		
		if(maxY < m_mgCamera.transform.position.y + 15)
		{
			GameObject newPlayer = m_playerPool.getPlayer();
			
			newPlayer.transform.parent = m_goPlayers.transform;
			
			Vector3 playerNewPos = newPlayer.transform.localPosition;
			// This trial height only tests for the end. With id 10 it is 12.5 above, or 8.33 with
			// help. Past end y - 3, a final centred platform goes there and generation stops.
			playerNewPos.y = maxY + ( m_fMaxPlayerDiff + 3 )* (m_bHelpActive?0.66666667f:1.0f);

			if(playerNewPos.y > m_goEnd.transform.position.y - 3)
			{
				playerNewPos.x = 0;
				playerNewPos.y = m_goEnd.transform.position.y - 3;

				generateMorePlayer = false;
			}
			else
			{
				// X stays within 20 of the previous platform and is clamped to -15 to 15.
				playerNewPos.x = Random.Range(Mathf.Max(-15, x - 20), Mathf.Min(15, x + 20));
				playerNewPos.y = maxY + Random.Range(m_fMinPlayerDiff * (m_bHelpActive?0.66666667f:1.0f), m_fMaxPlayerDiff * (m_bHelpActive ? 0.66666667f : 1.0f));
                
                // The enemy chance is 0.6, or 0.2 with help. Each lane keeps 5 units clear of the
                // x span of both platforms. For xMin -3 and xMax 8, the lanes are [-15, -8], [2,
                // 3] and [13, 15]. When neither outer lane applies, the span is at least 20, so
                // the middle lane always exists.
                if(m_enemyPool != null && Random.value < (m_bHelpActive ? m_enemyProbability * (1f / 3f) : m_enemyProbability)) {
                    GameObject newEnemy = m_enemyPool.getPlayer();
			        newEnemy.transform.parent = m_goPlayers.transform;

                    float xMin = Mathf.Min(playerNewPos.x, x);
                    float xMax = Mathf.Max(playerNewPos.x, x);

                    List<float[]> edges = new List<float[]>();
                    if(xMin > -10)
                        edges.Add(new float[] {-15, xMin - 5});
                    if(xMax - xMin > 10)
                        edges.Add(new float[] {xMin + 5, xMax - 5});
                    if(xMax < 10)
                        edges.Add(new float[] {xMax + 5, 15});
                    float[] edge = edges[Random.Range(0, edges.Count)];

			        Vector3 enemyPos = newEnemy.transform.localPosition;
			        enemyPos.x = Random.Range(edge[0], edge[1]);
			        enemyPos.y = playerNewPos.y;

                    newEnemy.transform.localPosition = enemyPos;
                }
			}

			newPlayer.transform.localPosition = playerNewPos;
		}
	}
}
}
