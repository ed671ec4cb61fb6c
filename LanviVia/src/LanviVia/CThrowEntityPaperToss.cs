/*
 * Runs one paper-toss throw as a state machine. It waits for a click on this object's collider,
 * turns the mouse drag that follows into a sideways toss direction, and moves m_ThrowObject along
 * a one-second arc. It then judges hit or miss by how close the arc's end comes to m_EndPoint. The
 * owner must call OnMinigameUpdate every frame (Update does it only when m_bDebugScene is set),
 * and Start must first capture the start and end points. Progress goes to m_Callback.Notify as
 * "INIT", "THROW", "HIT" and "MISS", and the owner can also poll CurState, IsSuccessed and
 * IsThrowFinished.
 */
using System;
using UnityEngine;


namespace LanviVia
{
    //! @brief Script for Throwable Paper Tossing Minigame Object (cone / hat).
    [AddComponentMenu("Minigames/PaperToss/ThrowEntityPaperToss")]
    public class CThrowEntityPaperToss : MonoBehaviour
    {
        // Members
        //------------------------------------------------------
        public CGuiHudMinigameBase m_Callback;
        /// <summary>
        /// When set, Update drives the throw itself, FINISHED loops back to INIT, and a hit
        /// randomizes the wind.
        /// </summary>
        public bool m_bDebugScene;

        //! Animation for the end of the animation. Its an entity for particles.
        public CSingleShotAnim	  m_EndEffectAnim;	
        public CWindEntity		  m_WindEntity; 
        public GameObject		  m_EndPoint; 
        public GameObject		  m_ThrowObject;
        public Camera			  m_Camera;
        public Animation		  m_Animation;
        
        //! Name of the animation to play with unity animation component assigned.
        [SerializeField]
        public string			  m_sAnimName;
        
        // Consts
        [SerializeField]
        public float	m_fMaxTossX			= 25.0f;
        /// <summary>
        /// Peak lift of the arc along the camera's up axis, reached halfway through the flight.
        /// </summary>
        [SerializeField]
        public float	m_fMaxHeight		= 5.0f;
        /// <summary>
        /// Scales the wind vector, whose effect grows with the square of flight progress.
        /// </summary>
        [SerializeField]
        public float	m_fMaxWindPower		= 10.0f;
        /// <summary>
        /// A landing closer than m_fMaxValidDiff to the end point counts as a hit. A miss closer
        /// than m_fMinInvalidDiff is pushed that far further away at launch.
        /// </summary>
        [SerializeField]
        public float	m_fMaxValidDiff		= 2.75f;
        [SerializeField]
        public float	m_fMinInvalidDiff	= 3.0f;
        
        // Flight Parameter.
		private	float m_fMainTossDelay		= 0.2f;
        /// <summary>
        /// Used by three states: it counts down the minimum drag time in TRACE_TOSS, counts flight
        /// progress from 0 to 1 in FLY, and counts down the post-landing delay in DELAY.
        /// </summary>
        private float m_fTimer = 0;

        // Miscs.
        private Vector3 m_vTossTraceInputStart	= new Vector3(0.0f,0.0f,0.0f);
        private Vector3 m_vTossTraceInputEnd	= new Vector3(0.0f,0.0f,0.0f);
        private Quaternion m_vTossStartRotation;
        private Vector3 m_vTossStartPoint		= new Vector3(0.0f,0.0f,0.0f);
        private Vector3 m_vTossEndPoint			= new Vector3(0.0f,0.0f,0.0f);
        private Vector3 m_vTossDir				= new Vector3(0.0f,0.0f,0.0f);
        /// <summary>
        /// Added in proportion to flight progress, so the full offset applies at landing. It is set
        /// when the toss starts.
        /// </summary>
        private Vector3 m_vThrowClippingAvoidOffset = new Vector3(0.0f,0.0f,0.0f);
        
        // Special Effects
        [SerializeField]
        private ParticleSystem m_successParticle;

        // Sounds
        const string m_SfxBounce = "mg13_ball_miss_pt2_DDFK2";


        // - Gravity
        private Vector3 m_vAccelleration = new Vector3(0.0f, -80.0f, 0.0f);
        
        // Minigame
        public int m_minigameId;
        [SerializeField]
        private CPaperTossCan[] m_cans;

        private bool	m_bSuccess				= false;
        private bool    m_bDoOffsetRotation     = false;
        /// <summary>
        /// Short pause after a missed landing before the object starts to fall.
        /// </summary>
        private float   m_fDropTimer = 0;
        /// <summary>
        /// Fall velocity of a missed throw, in the throw object's local space.
        /// </summary>
        private Vector3 m_vVelocity;
        private Rigidbody m_rigidbody;

        //=============================================
        
        // State
        //=============================================
        public enum eSTATE
        {
            STATE_DISABLED = 0,
            STATE_INIT = 1,
            STATE_WAIT, // Wait for tracing.
            STATE_TRACE_TOSS,
            STATE_FLY,
            STATE_DELAY,
            STATE_FINISHED
        };

        /// <summary>
        /// Starting in INIT makes the first update place the object at its start point and reset
        /// the cans.
        /// </summary>
        private eSTATE m_eState = eSTATE.STATE_INIT;
        /// <summary>
        /// Copied from CurState on every Update, even when Update does not run OnMinigameUpdate.
        /// </summary>
        public eSTATE m_ShowState = eSTATE.STATE_WAIT;
        // Members End
        //------------------------------------------------------
        // Methods
        
        // Property Accesors
        //------------------------------------------------------
        public eSTATE		CurState		{ get { return m_eState; } }
        public bool			IsSuccessed		{ get { return m_bSuccess; } }
        public bool			IsThrowFinished	{ get { return m_eState == eSTATE.STATE_FINISHED; } }
        public bool			IsDisabled		{ get { return m_eState == eSTATE.STATE_DISABLED; } }
        
        /// <summary>
        /// Turns on the tilt and yaw applied to this transform during flight.
        /// </summary>
        public bool			DoOffsetRot		{ set { m_bDoOffsetRotation = value; } }
        // Property End
        //------------------------------------------------------
        
        public void Awake()
        {
            // Without an Animation this returns before the Rigidbody lookup, so INIT then skips
            // the velocity reset.
            if(null == m_Animation)
                return;

            StopAnim();        

            m_rigidbody = GetComponent<Rigidbody>();
        }

        public void SetDisabled()
        {
            m_eState = eSTATE.STATE_DISABLED;
        }
        /// <summary>
        /// Restores the start pose recorded by Start and returns to INIT, so the next
        /// OnMinigameUpdate resets the cans and sends "INIT" again.
        /// </summary>
        public void Reset()
        {
            if(m_EndEffectAnim)
                m_EndEffectAnim.Stop();
            StopAnim();

            // Restore
            if (m_ThrowObject != null)
                m_ThrowObject.transform.position = m_vTossStartPoint;

            transform.rotation = m_vTossStartRotation;

            m_eState = eSTATE.STATE_INIT;
        }
        public void Start()
        {
            // If either object is missing, nothing is recorded and the start and end points stay
            // at the origin.
            if (m_EndPoint == null || m_ThrowObject == null)
                return;

            if (m_EndEffectAnim)
            {
                // Parenting the end effect to the throw object makes it travel with it.
                m_EndEffectAnim.transform.parent = m_ThrowObject.transform;
                m_EndEffectAnim.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            }
            // The start pose and target are captured once here; Reset and INIT return to these
            // values.
            m_vTossStartPoint = m_ThrowObject.transform.position;
            m_vTossStartRotation = transform.rotation;
            m_vTossEndPoint = m_EndPoint.transform.position;
        }
        public void StopAnim()
        {
            if (m_sAnimName == null || m_Animation == null)
                return;

            m_Animation.Stop();
        }
        public void PlayAnim()
        {
            if (m_sAnimName == null || m_Animation == null)
                return;

            m_Animation.Play(m_sAnimName);
        }

        public void Update()
        {           
            m_ShowState = CurState;
            if (m_bDebugScene)
                this.OnMinigameUpdate();
        }

        public void OnMinigameUpdate()
        {
            switch (m_eState)
            {
                case eSTATE.STATE_INIT:
                    {
                        m_ThrowObject.transform.position = m_vTossStartPoint;
                        transform.rotation = m_vTossStartRotation;
                        if(m_rigidbody)
                            m_rigidbody.velocity = Vector3.zero;

                        m_eState = eSTATE.STATE_WAIT;
                        if(m_cans != null) {
                            foreach(CPaperTossCan can in m_cans)
                                can.ResetCan();
                        }
                        if (m_Callback != null)
                            m_Callback.Notify("INIT");
                    }
                    break;
                case eSTATE.STATE_WAIT:
                    {
                        // A press on this object begins a drag. Both drag points are set to the
                        // press position, and the timer is set to the minimum drag time.
                        if (TraceThrow())
                        {
							m_bSuccess = false;
							m_fTimer = m_fMainTossDelay;
                            m_vTossTraceInputStart = m_vTossTraceInputEnd = Input.mousePosition;
                            m_eState = eSTATE.STATE_TRACE_TOSS;
                        }
                    }
                    break;
                case eSTATE.STATE_TRACE_TOSS:
                    {
                        // 0 keeps tracing, -1 drops the drag and waits for a new press, and 1
                        // launches with the computed direction.
                        switch (TraceStartToss())
                        {
                            case 0:
                                {	// Do nothing
                                }
                                break;
                            case -1: // reset throw object.
                                {
                                    m_eState = eSTATE.STATE_WAIT;
                                }
                                break;
                            case 1:// start
                                {
                                    m_eState = eSTATE.STATE_FLY;
                                    // Flight progress restarts at 0 because m_fTimer held the drag
                                    // countdown.
                                    m_fTimer = 0.0f;
                                    PlayAnim();

                                    if (m_EndEffectAnim != null)
                                        m_EndEffectAnim.Play();

                                    if (m_Callback != null)
                                        m_Callback.Notify("THROW");

                                }
                                break;
                        }
                    }
                    break;
                case eSTATE.STATE_FLY:
                    {
                        if (!UpdateFly())
                        {
                            // HandlyFlyFinished sets m_bSuccess and moves to DELAY before
                            // IsSuccessed is read below. The delay then lasts 1 s, and a miss
                            // waits 0.07 s before falling from rest.
                            this.HandlyFlyFinished();
                            m_fTimer = 1.0f;
                            m_fDropTimer = 0.07f;
                            m_vVelocity = Vector3.zero;
                            
                            // Special Effect
                            if(m_cans != null && IsSuccessed) {
                                foreach(CPaperTossCan can in m_cans)
                                    can.StartExplosion();
                            }

                            // Sound Effect
                            if( !IsSuccessed ) {
                                CAudioManager.Instance.Play(m_SfxBounce);
                            }
                        }   
                    }
                    break;
                case eSTATE.STATE_DELAY:
                    {
                        // When the 1 s runs out the state becomes FINISHED, but the effects below
                        // still run in this frame.
                        m_fTimer -= Time.deltaTime;
                        if (m_fTimer <= 0)
                        {
							m_fTimer = 0.0f;
							m_eState = eSTATE.STATE_FINISHED;
                        }
                        
                        Vector3 vTempPosition;
                        
                        // Effect For Success
                        if(IsSuccessed == true) {                            
                            // Disapear object.
                            vTempPosition = m_ThrowObject.transform.position;
                            // A hit hides the object by moving it far above the scene, and the
                            // particle Play call repeats on every frame of the delay.
                            vTempPosition.y = 100000.0f;
                            m_ThrowObject.transform.position = vTempPosition;                            
                            
                            if(m_successParticle)
                                m_successParticle.Play();
                        } else { // Effect for Failed
                            if(m_fDropTimer > 0.0f) {
                                m_fDropTimer -= Time.deltaTime;
                            } else {
                                vTempPosition = m_ThrowObject.transform.localPosition;
                                        
                                // A miss falls under m_vAccelleration in local space. For id 13 it
                                // keeps falling and bouncing. For id 17 it moves only while local
                                // y is above -10, so it stops after its first step below -10.
                                if( (m_minigameId == 13) || ((m_minigameId == 17) && (vTempPosition.y > -10.0f)) ) {
                                    m_vVelocity += m_vAccelleration * Time.deltaTime;
                                    vTempPosition += m_vVelocity * Time.deltaTime;
                                    m_ThrowObject.transform.localPosition = vTempPosition;
                                    
                                    // For cone collision
                                    if( (vTempPosition.y < -10.0f) && (m_vVelocity.y < 0.0f) ) {
                                        // Reverses every velocity component and keeps 90% of the
                                        // speed; a downward speed of 20 becomes an upward 18.
                                        m_vVelocity *= -0.9f;
                                        CAudioManager.Instance.Play(m_SfxBounce);
                                    }
                                }
                            }
                        }
                    }
                    break;

                case eSTATE.STATE_FINISHED:
                    {
                        // Outside the debug scene, FINISHED lasts until Reset is called.
                        if(m_bDebugScene)
                            m_eState = eSTATE.STATE_INIT;
                    }
                    break;
            }
        }

        private bool TraceThrow()
        {
            // Returns true only on the frame the left button goes down with the pointer over this
            // object's own collider, within 10000 units of the camera.
            Collider targetCollider = GetComponent<Collider>();
            if (targetCollider == null || m_Camera == null)
                return false;

            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = m_Camera.ScreenPointToRay(Input.mousePosition);
                RaycastHit hitInfo;
                if (targetCollider.Raycast(ray, out hitInfo, 10000.0f))
                    return true;
            }

            return false;
        }
        private int TraceStartToss()
        {
			// Delay for controll tracing.
            m_fTimer -= Time.deltaTime;
            if (m_fTimer <= 0)
            {
                m_fTimer = 0.0f;
            }

            // While the button is held, the drag end follows the pointer. The throw is judged on
            // release or once the timer reaches zero, whichever comes first.
            if (Input.GetMouseButton(0))
            {
                m_vTossTraceInputEnd = Input.mousePosition;
                if (m_fTimer > 0)
                {
					return 0;
                }
            }

            // Calculate Tossing Direction. 
            Vector3 vTraceTemp = m_vTossTraceInputEnd - m_vTossTraceInputStart;

            CDralaviaDebug.Log(vTraceTemp.magnitude);

            // Drags shorter than 75 screen pixels, or ones that do not move upward, return -1 and
            // go back to WAIT.
            if (vTraceTemp.magnitude < 75.0f) return -1; // Threshold
            if (vTraceTemp.y <= 0.0f) return -1; // Should toss up.
           
            Vector2 vUpVec = new Vector2(0,1);
            Vector2 vTraceVec = new Vector2(vTraceTemp.x, vTraceTemp.y);
			vTraceVec.Normalize();

			float fResAngle = (float)Math.Acos(Vector2.Dot(vUpVec, vTraceVec));
			// Unsigned angle in degrees between the drag and screen up, made negative when the
			// drag leans left; a drag of (100, 100) gives 45.
			fResAngle = Vector2.Angle(vUpVec, vTraceVec);
			if(vTraceVec.x <= 0)
				fResAngle *= -1;

			// The start-to-end vector is turned by that angle about the camera's up axis and
			// normalized, and only its x part is kept, without renormalizing. With start-to-end
			// along +z and camera up equal to world up, 45 degrees gives (0.707, 0, 0.707), which
			// becomes (0.707, 0, 0).
			m_vTossDir = (m_vTossEndPoint - m_vTossStartPoint);			
			m_vTossDir = Quaternion.AngleAxis(fResAngle, m_Camera.transform.up) * m_vTossDir;
            m_vTossDir.Normalize();

            m_vTossDir.y = 0.0f;
            m_vTossDir.z = 0.0f;

            this.CheckEndFlyPositionValidOrCalculateOffset(true);
            return 1;
        }

        private Vector3 CalcFlyPosition(float fFlyFactor)
        {
			// Progress t in [0,1] blends linearly from the start point to the end point, shifted
			// sideways by m_fMaxTossX times the toss direction. It then lifts the point by sin(pi
			// t) times m_fMaxHeight along camera up, and adds t times the clipping offset and t
			// squared times the scaled wind. With the default 25 and an x direction of 0.707, the
			// landing is about 17.7 units sideways of the end point before offset and wind, and at
			// t = 0.5 the lift is the full 5.
			fFlyFactor = Mathf.Clamp(fFlyFactor, 0.0f, 1.0f);
            float fHeightFactor = Mathf.Sin(Mathf.PI * fFlyFactor);
            fHeightFactor = Mathf.Clamp(fHeightFactor, 0.0f, 1.0f);

            Vector3 vPos = (m_vTossEndPoint + (m_fMaxTossX * m_vTossDir))* fFlyFactor;
            vPos += ( (1.0f - fFlyFactor) * m_vTossStartPoint );
            
            vPos += fHeightFactor * (m_Camera.transform.up) * m_fMaxHeight;
            vPos += fFlyFactor * m_vThrowClippingAvoidOffset;

            if (m_WindEntity)
            {
				vPos += fFlyFactor * fFlyFactor * (m_fMaxWindPower * m_WindEntity.GetCurrentWind());
            }

            return vPos;

        }

        private bool UpdateFly()
        {
            m_fTimer += Time.deltaTime;
            // m_fTimer is used directly as progress, so every flight lasts one second, and any t
            // of 1 or more is clamped to the landing point.
            Vector3 vPos = this.CalcFlyPosition(m_fTimer);
            m_ThrowObject.transform.position = vPos;            

            // Offset Rotation
            if (m_bDoOffsetRotation)
            {
                // Yaw is the angle between the intended and the actual landing direction, negated
                // when the landing's x is at or beyond the end point's. Pitch runs from 20 degrees
                // at launch to -10 at landing, and both are applied on top of the start rotation.
                Vector3 vEndPos = this.CalcFlyPosition(1.0f);

                Vector3 vTraceEnd = m_vTossEndPoint - m_vTossStartPoint;
                Vector3 vTraceDone = vEndPos - m_vTossStartPoint;
                vTraceEnd.Normalize();
                vTraceDone.Normalize();

                float fAngle = Vector3.Angle(vTraceEnd, vTraceDone);
                if (m_vTossEndPoint.x <= vEndPos.x)
                    fAngle *= -1;

                Quaternion vFlipRotation = Quaternion.Euler(new Vector3(20.0f - m_fTimer * 30.0f, fAngle, 0));

                Quaternion vNewRot = m_vTossStartRotation * vFlipRotation;
                transform.rotation = vNewRot;
            }

            if (m_fTimer >= 1.0f)
            {
                return false;
            }

            return true;
        }

        private void HandlyFlyFinished()
        {
            StopAnim();
            
            // Handle Logic
            if (this.CheckEndFlyPositionValidOrCalculateOffset(false))
            {
				if (m_WindEntity != null && m_bDebugScene)
					m_WindEntity.RandomizeWind();

				m_bSuccess = true;
            }
            else
            {
                m_bSuccess = false;
            }
            
            if(m_bDebugScene)
                CDralaviaDebug.Log(" Hit Status: " + m_bSuccess.ToString());

            if (m_Callback != null)
            {
				if(this.IsSuccessed)
                    m_Callback.Notify("HIT");
                else
                    m_Callback.Notify("MISS");
            }
            
            // Enters DELAY here; the FLY case then sets the delay timers.
            m_eState = eSTATE.STATE_DELAY;
        }


        private bool CheckEndFlyPositionValidOrCalculateOffset(bool bCalculate)
        {
            // Clearing the old offset first makes the prediction below measure the raw arc.
            if (bCalculate)
                m_vThrowClippingAvoidOffset = new Vector3(0.0f, 0.0f, 0.0f);

            Vector3 vLast = this.CalcFlyPosition(1.0f);
            Vector3 vResultDiff = m_vTossEndPoint - vLast;
            float fMag = vResultDiff.magnitude;
            // Within the hit range at launch, the offset becomes the full gap, so the arc ends
            // exactly on the end point; a landing 1.5 units off is pulled the 1.5 units in.
            if(fMag < m_fMaxValidDiff)
            {
                if(bCalculate)
					m_vThrowClippingAvoidOffset = vResultDiff;
                return true;
            }
            else if (bCalculate)
            {
                // With the defaults, a gap of 2.9 becomes 2.9 + 3 = 5.9 units, and a gap of 3 or
                // more gets no offset.
                if (fMag < m_fMinInvalidDiff)
                {
                    // A near miss is pushed away from the target so it lands clearly beside it.
                    m_vThrowClippingAvoidOffset = vResultDiff.normalized;
                    m_vThrowClippingAvoidOffset *= -m_fMinInvalidDiff;
                }
                else
                {
                    m_vThrowClippingAvoidOffset = new Vector3(0.0f, 0.0f, 0.0f);
                }
            }

            // With false, only the hit test runs and the stored offset stays untouched.
            return false;
        }
        
    } // Script Class End
} // Namespace End
