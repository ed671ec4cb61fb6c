/*
 * Runs a tilt-steered driving minigame: the accelerometer moves a driver sideways across a
 * rotating ground while obstacles and roadside objects are spawned. Awake wires the driver,
 * terrain, ball and all scene obstacles and additional objects to this controller, and Start calls
 * InitNormal (InitCherry is a variant setup). After GameStart, each GameUpdate advances terrain
 * and entities, counts down the drive and post-collision timers, and spawns objects by terrain
 * rotation. It then turns filtered tilt into a clamped driver position. Running out the drive time
 * wins, and the third collision ends driving 0.75 seconds later.
 */
using UnityEngine;

namespace LanviVia
{
    [AddComponentMenu("Minigames/Gyroscope/GyroscopGameCtrl")]
    public class CGyroscopGameCtrl : MonoBehaviour
    {
        private bool m_bEditorMode = false;
        // base access
        private CGuiHudMinigameBase m_BaseMinigame = null;
        public CGuiHudMinigameBase SetBaseMinigame
        {
            set
            {
                m_BaseMinigame = value;
            }
        }

        // driving
        public float m_fBaseTriggerObstacle = 80.0f;
        /// <summary>
        /// Gates the drive and post-collision timers, spawning and steering.
        /// </summary>
        private bool m_bDoDriving = false;
        public float m_fDriveTime = 40.0f;
        private float m_fUseDriveTime = 0.0f;
        public float m_fDriveSpeed = 40.0f;
        public float m_fSteerFactor = 1.0f;
        public float GetSteerFactor { get { return m_fSteerFactor; } }
        public float GetDriveSpeed { get { return m_fDriveSpeed; } }

        public CDriverEntity m_DriverEntity = null;
        public CGroundTerrain m_GroundTerrain = null;
        public CPreDriverEntity m_PreDriverEintity = null;
        public CObstacleEntity[] m_ObstacleEntities = null;
        public CAdditinalObjects[] m_AdditionalObjects = null;
        public CRotateBall m_rotateBall = null;

        /// <summary>
        /// These are the degrees of terrain rotation between obstacle spawns and between
        /// additional-object spawns, and the two ...Value fields count down toward the next spawn.
        /// Reset does not touch m_fTriggerAdditionalValue, so that countdown carries over between
        /// rounds.
        /// </summary>
        private float m_fUseTriggerObstacle = 0.0f;
        private float m_fUseTriggerAdditional = 40.0f;
        private float m_fTriggerObstacleValue = 0.0f;
        private float m_fTriggerAdditionalValue = 20.0f;

        private uint m_uiNumCollisions = 0;
        public uint GetNumCollisions { get { return m_uiNumCollisions; } }

        /// <summary>
        /// The driver's sideways position lies in [-1, 1] and is integrated from m_fSteerValue,
        /// which is the filtered tilt mapped to [-1, 1].
        /// </summary>
        private float m_fDriverPosition = 0.0f;
        private float m_fSteerValue = 0.0f;

        /// <summary>
        /// float.MaxValue means no post-collision countdown is running. Subtracting a frame's delta
        /// from float.MaxValue leaves it unchanged at float precision, so the sentinel survives
        /// GameUpdate.
        /// </summary>
        private float m_fPostDrive = float.MaxValue;
        private bool m_bWinGame = false;
        public bool IsSussessfull { get { return m_bWinGame; } }

        private float m_fRemainingTime = 0.0f;
        /// <summary>
        /// This is the fraction of drive time used: 10 s left of 40 gives 0.75. The remaining time
        /// can undershoot zero by one frame, so the value can slightly exceed 1.
        /// </summary>
        public float GetGameProgressFactor
        {
            get
            {
                return (m_fUseDriveTime - m_fRemainingTime) / m_fUseDriveTime;
            }
        }

        public const float LOW_PASS_FILTER_FACTOR_X = 10.0f;
        public const float LOW_PASS_FILTER_FACTOR_Y = 10.0f;
        public const float LOW_PASS_FILTER_FACTOR_Z = 10.0f;
        private Vector3 m_lowPassAccelerometerValue = Vector3.zero;
        public const float HORIZ_ACCEL_CLAMP_MIN = -0.3f; // Should be negative!
        public const float HORIZ_ACCEL_CLAMP_MAX = 0.3f;  // Should be positive!

        public void Awake()
        {
            CDralaviaDebug.Assert(m_GroundTerrain != null, "GyroCtrl CGroundTerrain == null");
            CDralaviaDebug.Assert(m_DriverEntity != null, "GyroCtrl CDriverEntity == null");
            m_DriverEntity.SetGyroCtrl(this);
            m_DriverEntity.SetGroundTerrain(m_GroundTerrain);
            m_GroundTerrain.SetGyroCtrl(this);
            m_GroundTerrain.SetDriveSpeed(m_fDriveSpeed);
            if (m_rotateBall)
            {
                m_rotateBall.SetGyroCtrl(this);
            }
            
            // Obstacles are stored in pairs by type: type n goes to index 2n, or to 2n+1 if 2n is
            // taken. With six obstacles, the two of type 1 land at 2 and 3. An obstacle whose type
            // is too large for the array gets the terrain but is not stored, and a third of one
            // type is logged and dropped.
            CObstacleEntity[] objs = FindObjectsOfType<CObstacleEntity>();
            CDralaviaDebug.Assert(objs != null, "GameCtrl cant find Obstacles");
            CDralaviaDebug.Assert(objs.Length % 2 == 0, "GameCtrl Obstacles not even amount");

            // 2x Obstacle per Mode!
            m_ObstacleEntities = new CObstacleEntity[objs.Length];
            int iType = 0;
            foreach(CObstacleEntity obj in objs)
            {
                obj.SetGroundTerrain(m_GroundTerrain);
                // Assume Ordering 0,0,1,1,2,2
                iType = (int)obj.m_eType;
                if (iType * 2 < objs.Length)
                {
                    if (m_ObstacleEntities[iType * 2] == null)
                    {
                        m_ObstacleEntities[iType * 2] = obj;
                    }
                    else if (m_ObstacleEntities[iType * 2 + 1] == null)
                    {
                        m_ObstacleEntities[iType * 2 + 1] = obj;
                    }
                    else
                    {
                        CDralaviaDebug.Log("Obstacle with id: " + obj.m_eType.ToString() + " is defined more than twice");
                    }
                }
            }

            // Every additional object found here is reset and updated by this controller, and all
            // share the same terrain.
            m_AdditionalObjects = FindObjectsOfType<CAdditinalObjects>();
            if (m_AdditionalObjects != null)
            {
                foreach (CAdditinalObjects obj in m_AdditionalObjects)
                {
                    if(obj != null)
                        obj.SetGroundTerrain(m_GroundTerrain);
                }
            }
        }

        public void Start()
        {
            InitNormal();
        }

        public bool IsDriving
        {
            get
            { 
                return m_bDoDriving; 
            }
            // Seeding the filter with the raw reading when driving starts avoids a swing from a
            // value left over from the last round.
            set 
            {
                if (value)
                {
                    m_lowPassAccelerometerValue = Input.acceleration;
                }
                
                m_bDoDriving = value; 
            }
        }

        /// <summary>
        /// Shared by InitNormal and InitCherry, this needs Awake to have filled m_ObstacleEntities.
        /// It clears score and timers and resets every entity. It then lays out a start: obstacle 0
        /// gets placement value 0 or 1 from a CRandom draw with 50 degrees already turned. Obstacle
        /// 2 gets a random value 0 to 3 at 15 degrees, and additional object 0 goes mid-left or
        /// mid-right at 40 degrees.
        /// </summary>
        private void Reset()
        {
            m_bWinGame = false;
            m_fDriverPosition = 0.0f;
            m_fSteerValue = 0.0f;
            m_fPostDrive = float.MaxValue;
            m_bDoDriving = false;
            m_uiNumCollisions = 0;

            if (m_DriverEntity)
            {
                m_DriverEntity.Reset();
            }
            if (m_PreDriverEintity)
            {
                m_PreDriverEintity.Reset();
            }

            foreach (CObstacleEntity obj in m_ObstacleEntities)
            {
                if (obj != null)
                    obj.Init(false);
            }

            if (m_AdditionalObjects != null)
            {
                foreach (CAdditinalObjects obj in m_AdditionalObjects)
                {
                    if(obj != null)
                        obj.Init();
                }
            }

            // Init Placements
            if (m_ObstacleEntities != null && m_ObstacleEntities.Length > 0)
            {
                if (m_ObstacleEntities[0] != null)
                {
                    uint iRandom = 0;
                    if (CRandom.NextUint(100) < 50) iRandom = 1;
                    m_ObstacleEntities[0].InitialPlacement((CObstacleEntity.ePLACEMENT)iRandom, 50.0f);
                }
                
                if (m_ObstacleEntities.Length > 2 && m_ObstacleEntities[2] != null)
                {
                    uint iRandom = CRandom.NextUint(4);
                    m_ObstacleEntities[2].InitialPlacement((CObstacleEntity.ePLACEMENT)iRandom, 15.0f);
                }
            }
            if (m_AdditionalObjects != null && m_AdditionalObjects.Length > 0)
            {
                uint iPos = (uint)CAdditinalObjects.ePLACEMENT.PLACE_MID_RIGHT;
                if (CRandom.NextUint(100) < 50) iPos = (uint)CAdditinalObjects.ePLACEMENT.PLACE_MID_LEFT;

                if (m_AdditionalObjects[0] != null)
                {
                    m_AdditionalObjects[0].InitialPlacement((CAdditinalObjects.ePLACEMENT)iPos, 40.0f);
                }
            }

            if(m_GroundTerrain != null)
            {
                m_GroundTerrain.SetDriveSpeed(m_fDriveSpeed);
            }
            m_fUseDriveTime = m_fDriveTime;
            m_fRemainingTime = m_fUseDriveTime;

            m_fTriggerObstacleValue = m_fUseTriggerAdditional - 20.0f; // 20° if something is initial placed move on fast
            
        }

        /// <summary>
        /// The first obstacle comes 20 degrees short of a full interval, so base 80 gives 60
        /// degrees before the first spawn. With a base below 20 the negative countdown is lifted by
        /// one interval: base 10 gives 0, which triggers on the first driving check.
        /// </summary>
        public void InitNormal()
        {
            Reset();
            m_fUseTriggerObstacle = m_fBaseTriggerObstacle;
            m_fTriggerObstacleValue = m_fUseTriggerObstacle - 20.0f; // 20°

            if(m_fTriggerObstacleValue < 0.0f)
            {
                m_fTriggerObstacleValue += m_fUseTriggerObstacle;
            }
        }

        /// <summary>
        /// Every obstacle shows its preview and obstacles come 30 degrees further apart, giving 110
        /// with the default base and the first after 90. Speed and drive time are fixed at 40
        /// whatever the inspector values, and unlike InitNormal a negative countdown is not lifted.
        /// </summary>
        public void InitCherry()
        {
            Reset();
            foreach (CObstacleEntity obj in m_ObstacleEntities)
            {
                obj.m_bUsePreview = true;
            }
            m_fUseTriggerObstacle = m_fBaseTriggerObstacle + 30.0f;
            m_fTriggerObstacleValue = m_fUseTriggerObstacle - 20.0f; // 20°
            if (m_GroundTerrain != null)
            {
                m_GroundTerrain.SetDriveSpeed(40.0f);
            }
            m_fUseDriveTime = 40.0f;
            m_fRemainingTime = m_fUseDriveTime;
        }

        /// <summary>
        /// Driving only starts if no post-collision countdown is running, so a game ended by three
        /// collisions needs a Reset before it can start again.
        /// </summary>
        public void GameStart(bool bEditorMode)
        {
            if(m_fPostDrive == float.MaxValue)
            {
                m_bDoDriving = true;
            }
            m_bEditorMode = bEditorMode;
        }

        /// <summary>
        /// Outside editor mode nothing here advances the game, so another component must call
        /// GameUpdate each frame.
        /// </summary>
        public void Update()
        {
            if(m_bEditorMode)
            {
                GameUpdate();
            }
        }

        /// <summary>
        /// Terrain and entities are updated first, then timers and spawning. Steering is computed
        /// before the new position is passed to the driver.
        /// </summary>
        public void GameUpdate()
        {
            if (m_GroundTerrain != null)
            {
                m_GroundTerrain.GameUpdate();
            }
            foreach (CObstacleEntity obj in m_ObstacleEntities)
            {
                if (obj != null)
                    obj.GameUpdate();
            }
            if (m_AdditionalObjects != null)
            {
                foreach (CAdditinalObjects obj in m_AdditionalObjects)
                {
                    if(obj != null)
                        obj.GameUpdate();
                }
            }
            if (m_bDoDriving)
            {
                // Both timers run only while driving. The post-collision timer reaching zero stops
                // driving without a win, while running out the drive time stops it with a win.
                m_fPostDrive -= Time.deltaTime;
                if (m_fPostDrive <= 0.0f)
                {
                    m_bDoDriving = false;
                    m_fPostDrive = 0.0f;
                }

                m_fRemainingTime -= Time.deltaTime;
                if(m_fRemainingTime <= 0.0f)
                {
                    m_bDoDriving = false;
                    m_bWinGame = true;
                }
            }
            UpdateTriggerPlacement();
            UpdateDriverSteering();
            UpdateDriverPosition();
            if (m_PreDriverEintity != null)
            {
                m_PreDriverEintity.GameUpdate();
            }
            if (m_rotateBall != null)
            {
                m_rotateBall.GameUpdate();
            }
        }

        /// <summary>
        /// The countdown is reduced by this frame's loop rotation. On reaching zero it is topped up
        /// by whole intervals, so a large step cannot leave it negative: countdown 5, rotation 12
        /// and interval 80 give 73.
        /// </summary>
        public void UpdateTriggerPlacement()
        {
            if (!IsDriving || m_GroundTerrain == null || m_ObstacleEntities == null)
                return;
            
            m_fTriggerObstacleValue -= m_GroundTerrain.GetLoopRotate;
            if (m_fTriggerObstacleValue <= 0.0f)
            {
                while (m_fTriggerObstacleValue <= 0.0f)
                {
                    m_fTriggerObstacleValue += m_fUseTriggerObstacle;
                }
                // Unplaced obstacles are collected in array order, so the two obstacles of one
                // type stay adjacent unless one of them is already placed.
                uint iNumFreeSlots = 0;
                CObstacleEntity[] freeSlots = new CObstacleEntity[m_ObstacleEntities.Length];
                foreach(CObstacleEntity obj in m_ObstacleEntities)
                {
                    if (obj != null && !obj.IsPlaced)
                    {
                        freeSlots[iNumFreeSlots] = obj;
                        iNumFreeSlots++;
                    }
                }

                uint iRandom = 0;

                if (iNumFreeSlots >= 1)
                {
                    if (iNumFreeSlots >= 2)
                    {
                        iRandom = CRandom.NextUint(iNumFreeSlots);
                    }
                    // A random free obstacle gets a random placement value from 0 to 3.
                    CObstacleEntity.ePLACEMENT place = (CObstacleEntity.ePLACEMENT)CRandom.NextUint(4);
                    freeSlots[iRandom].Place(place);

                    // Ensure paths clearance
                    switch(place)
                    {
                        // With one free slot, iRandom stays 0 and the iRandom < iNumFreeSlots - 1
                        // test fails, so no second stone is touched. The uint subtraction cannot
                        // wrap, since iNumFreeSlots is at least 1 here. When the next free
                        // obstacle shares the type, it is sent to the opposite side half the time.
                        case CObstacleEntity.ePLACEMENT.PLACE_LEFT:
                        case CObstacleEntity.ePLACEMENT.PLACE_RIGHT:
                        {
                            // Second Stone
                            if (iRandom < (iNumFreeSlots - 1) && 
                                freeSlots[iRandom].m_eType == freeSlots[iRandom + 1].m_eType && 
                                CRandom.NextUint(100) < 50)
                            {
                                // Second stone same and second stone to the same direction => change direction of second stone
                                place = place == CObstacleEntity.ePLACEMENT.PLACE_LEFT ?
                                                    CObstacleEntity.ePLACEMENT.PLACE_RIGHT : CObstacleEntity.ePLACEMENT.PLACE_LEFT;

                                freeSlots[iRandom + 1].Place(place);
                            }
                        }
                        break;
                    }

                    // Place Driver aswell (must be sync with either HUD or predriver placement)
                    if (m_PreDriverEintity != null)
                    {
                        // Jitter is (draw - 100) / 200, so a draw of 150 gives 0.25. The
                        // pre-driver target is near 0 for side placements and near 0.95 or -0.95
                        // for middle ones. A left/right flip above changes nothing here, since
                        // both map to the same target.
                        float fJitter = ((float)CRandom.NextUint(200) - 100.0f) / 200.0f;
                        switch(place)
                        {
                            case CObstacleEntity.ePLACEMENT.PLACE_LEFT:
                                m_PreDriverEintity.SetDstValue(0.0f + fJitter);
                                break;
                            case CObstacleEntity.ePLACEMENT.PLACE_RIGHT:
                                m_PreDriverEintity.SetDstValue(0.0f + fJitter);
                                break;
                            case CObstacleEntity.ePLACEMENT.PLACE_MID_LEFT:
                                m_PreDriverEintity.SetDstValue(0.95f + fJitter);
                                break;
                            case CObstacleEntity.ePLACEMENT.PLACE_MID_RIGHT:
                                m_PreDriverEintity.SetDstValue(-0.95f + fJitter);
                                break;
                        }
                        
                    }
                }

            }

            // Additional Objects
            if (m_AdditionalObjects != null)
            {
                // Additional objects use their own countdown with a 40-degree interval. Each
                // trigger puts out only the first unplaced object in array order, with a random
                // placement from 0 to 3.
                m_fTriggerAdditionalValue -= m_GroundTerrain.GetLoopRotate;
                if (m_fTriggerAdditionalValue <= 0.0f)
                {
                    while (m_fTriggerAdditionalValue <= 0.0f)
                    {
                        m_fTriggerAdditionalValue += m_fUseTriggerAdditional;
                    }
                    bool bPlaced = false;
                    foreach (CAdditinalObjects obj in m_AdditionalObjects)
                    {
                        if(obj != null && !obj.IsPlaced && !bPlaced)
                        {
                            CDralaviaDebug.Log("Trigger Additional");
                            CAdditinalObjects.ePLACEMENT place = (CAdditinalObjects.ePLACEMENT)CRandom.NextUint(4);
                            obj.Place(place);
                            bPlaced = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Collisions count up to 3 and stop there, and the third starts the 0.75 s end countdown.
        /// Every collision, including any after the third, is reported to the HUD as COLLIDE.
        /// </summary>
        public void NotifyCollide(Collider other)
        {
            if (m_uiNumCollisions < 3)
            {
                m_uiNumCollisions++;
                if(m_uiNumCollisions == 3)
                {
                    m_fPostDrive = 0.75f;
                }
            }
            if (m_BaseMinigame != null)
            {
                m_BaseMinigame.Notify("COLLIDE");
            }
        }

        /// <summary>
        /// Each axis moves toward the raw reading by 10 × deltaTime of the gap, about a sixth per
        /// frame at 60 fps. Mathf.Lerp clamps that factor to 1, so at deltaTime 0.1 s or more the
        /// raw value is taken.
        /// </summary>
        public Vector3 LowPassFilterAccelerometer()
        {
            m_lowPassAccelerometerValue.x = Mathf.Lerp(m_lowPassAccelerometerValue.x, Input.acceleration.x, LOW_PASS_FILTER_FACTOR_X * Time.deltaTime);
            m_lowPassAccelerometerValue.y = Mathf.Lerp(m_lowPassAccelerometerValue.y, Input.acceleration.y, LOW_PASS_FILTER_FACTOR_Y * Time.deltaTime);
            m_lowPassAccelerometerValue.z = Mathf.Lerp(m_lowPassAccelerometerValue.z, Input.acceleration.z, LOW_PASS_FILTER_FACTOR_Z * Time.deltaTime);

            return m_lowPassAccelerometerValue;
        }

        /// <summary>
        /// Tilt x is clamped to ±0.3, mapped to [-1, 1] and negated: x 0.15 gives (0.45 / 0.6) × 2
        /// - 1 = 0.5 and a steer value of -0.5. The position integrates steer × deltaTime × 3 ×
        /// steer factor. At factor 1, full steer crosses from centre to an edge in a third of a
        /// second.
        /// </summary>
        public void UpdateDriverSteering()
        {
            if (!IsDriving)
                return;

            Vector3 accelerometerValue = LowPassFilterAccelerometer();
            float driverSteerValue = accelerometerValue.x;

            driverSteerValue = Mathf.Clamp(driverSteerValue, HORIZ_ACCEL_CLAMP_MIN, HORIZ_ACCEL_CLAMP_MAX);
            driverSteerValue = ((driverSteerValue - HORIZ_ACCEL_CLAMP_MIN) / (HORIZ_ACCEL_CLAMP_MAX - HORIZ_ACCEL_CLAMP_MIN)) * 2.0f - 1.0f;
            m_fSteerValue = -driverSteerValue;
            m_fSteerValue = Mathf.Clamp(m_fSteerValue, -1.0f, 1.0f);
            if (m_DriverEntity != null)
            {
                m_DriverEntity.SetSteerRotation(m_fSteerValue);
            }

            m_fDriverPosition += m_fSteerValue * Time.deltaTime * 3.0f * GetSteerFactor;
            m_fDriverPosition = Mathf.Clamp(m_fDriverPosition, -1.0f, 1.0f);
        }

        /// <summary>
        /// This runs every frame, including when not driving, so the driver keeps receiving the
        /// last position after the game stops.
        /// </summary>
        public void UpdateDriverPosition()
        {
            if (m_DriverEntity != null)
            {
                m_DriverEntity.SetPosFactor(m_fDriverPosition);
            }
        }

    }
}
