/*
 * Runs one thrown object through a state machine: INIT places it, WAIT counts down until the
 * callback allows a toss, FLY moves it along a sine arc, DELAY holds half a second, and FINISHED
 * ends the throw. Reset randomizes start side, height, end point and spin from the placement Start
 * captured; InitToss precomputes a landing offset that decides success. The callback hears INIT,
 * THROW and END.
 */
using UnityEngine;

namespace LanviVia
{
	[AddComponentMenu("Minigames/Defense/ThrowEntityDefense")]
	public class CThrowEntityDefense : MonoBehaviour
	{
		public enum eSTATE
		{
			STATE_DISABLED = 0,
			STATE_INIT = 1,
			STATE_WAIT = 2,
			STATE_TRACE_TOSS = 3,
			STATE_FLY = 4,
			STATE_DELAY = 5,
			STATE_FINISHED = 6,
		}

		[SerializeField]
		public float m_fMaxTossX = 25f;
		[SerializeField]
		public float m_fMaxHeight = 5f;
		[SerializeField]
		public float m_fMaxWindPower = 10f;
		[SerializeField]
		public float m_fMaxValidDiff = 2.75f;
		[SerializeField]
		public float m_fMinInvalidDiff = 3f;
		[SerializeField]
		public float m_fSpeed = 10f;
		[SerializeField]
		public bool rotate = true;
		[SerializeField]
		public float m_fRotationSpeed = 360f;

		private float m_fMainTossDelay = 0.2f;

		public CHudMinigame_Defense m_Callback;

		public bool m_bDebugScene;

		private float m_fCurrentSpeed;
		private float m_fTmpRotationSpeed;

		/// <summary>
		/// The getter compares against the exact product the setter stores, 70% of m_fSpeed.
		/// </summary>
		public bool Slower
		{
			get
			{
				return m_fCurrentSpeed == 0.7f * m_fSpeed;
			}
			set
			{
				m_fCurrentSpeed = (value) ? 0.7f * m_fSpeed : m_fSpeed;
			}
		}

		private Vector3 m_vTossTraceInputStart = new Vector3(0f, 0f, 0f);
		private Vector3 m_vTossTraceInputEnd = new Vector3(0f, 0f, 0f);

		private Quaternion m_vTossStartRotation;
		private Vector3 m_vTossStartPoint = new Vector3(0f, 0f, 0f);
		[SerializeField]
		private Vector3 m_vTossEndPoint = new Vector3(0f, 0f, 0f);
		private Vector3 m_vTossDir = new Vector3(0f, 0f, 0f);
		private Vector3 m_vThrowClippingAvoidOffset = new Vector3(0f, 0f, 0f);

		public CSingleShotAnim m_EndEffectAnim;

		public GameObject m_EndPoint;
		public GameObject m_ThrowObject;
		public Camera m_Camera;
		public Animation m_Animation;

		[SerializeField]
		public string m_sAnimName;

		[SerializeField]
		public float m_fWaitTime;
		/// <summary>
		/// Flight progress 0..1 during FLY, then seconds of remaining delay during DELAY.
		/// </summary>
		public float m_fTimer;

		/// <summary>
		/// Randomized start of the current throw, set by Reset; the flight starts from it and its x
		/// sign picks the spin direction.
		/// </summary>
		private Vector3 m_tmp = new Vector3(0f, 0f, 0f);

		private eSTATE m_eState = eSTATE.STATE_INIT;

		public eSTATE m_ShowState = eSTATE.STATE_WAIT;
		public eSTATE CurState
		{
			get
			{
				return m_eState;
			}
		}

		private bool m_bHitFetched;
		private bool m_bSuccess;
		private bool m_bDoOffsetRotation;
		private float m_fTossAngle;

		public bool IsSuccessed
		{
			get
			{
				return m_bSuccess;
			}
		}

		public bool IsThrowFinished
		{
			get
			{
				return this.m_eState == eSTATE.STATE_FINISHED;
			}
		}

		public bool IsDisabled
		{
			get
			{
				return this.m_eState == eSTATE.STATE_DISABLED;
			}
		}

		public void Awake()
		{
			Slower = false;

			if (m_Animation == null)
				return;

			StopAnim();
		}

		public void SetDisabled()
		{
			m_eState = eSTATE.STATE_DISABLED;
		}

		public void Reset()
		{
			m_bHitFetched = false;

			if (m_EndEffectAnim)
			{
				m_EndEffectAnim.Stop();
			}

			StopAnim();

			if (m_ThrowObject != null)
			{
				// A coin flip mirrors start x and start yaw, and the start rises by up to 5 units.
				float fRandom = Random.value;
				int iFlip = ((fRandom > 0.5f) ? 1 : -1);

				m_tmp.Set(m_vTossStartPoint.x * iFlip, m_vTossStartPoint.y + Random.value * 5.0f, m_vTossStartPoint.z);
				Vector3 vStartAngles = m_vTossStartRotation.eulerAngles;
				vStartAngles.y *= iFlip;
				m_ThrowObject.transform.localEulerAngles = vStartAngles;
				m_ThrowObject.transform.position = m_tmp;

				// End x scatters over [-1,1) times the marker's x; end y lands roughly between
				// -0.5 and 0.3.
				m_vTossEndPoint = m_EndPoint.transform.position;
				m_vTossEndPoint.x *= (Random.value * 2.0f - 1.0f);
				m_vTossEndPoint.y = ((Random.value > 0.5f) ? 1 : -1) * Random.value * 0.4f - 0.1f;
			}

			if (rotate)
			{
				transform.rotation = m_vTossStartRotation;
			}

			// E.g. 360 becomes 270..450 degrees per second, halved when Slower.
			m_fTmpRotationSpeed = m_fRotationSpeed + Random.value * 180f - 90f;

			if (Slower)
				m_fTmpRotationSpeed *= 0.5f;

			m_eState = eSTATE.STATE_INIT;
		}

		public void Start()
		{
			if (m_EndPoint == null || m_ThrowObject == null)
				return;

			if (m_EndEffectAnim)
			{
				m_EndEffectAnim.transform.parent = m_ThrowObject.transform;
				m_EndEffectAnim.transform.localPosition = new Vector3(0f, 0f, 0f);
			}

			m_vTossStartPoint = m_ThrowObject.transform.position;
			m_vTossStartRotation = transform.rotation;

			m_vTossEndPoint = m_EndPoint.transform.position;
			m_vTossEndPoint.x *= (Random.value * 2.0f - 1.0f);
			m_vTossEndPoint.y *= (Random.value * 2.0f - 1.0f);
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
			// Outside the debug scene Update never advances the state machine; OnMinigameUpdate
			// must then be called elsewhere.
			m_ShowState = CurState;

			if (m_bDebugScene)
			{
				OnMinigameUpdate();
			}
		}

		public bool DoOffsetRot
		{
			set
			{
				m_bDoOffsetRotation = value;
			}
		}

		public void InitToss(float fAngle)
		{
			if (m_eState != eSTATE.STATE_WAIT)
				return;

			m_fTossAngle = fAngle;

			// Aim turned by fAngle around camera up; after zeroing y and z only x remains, so the
			// vector is no longer unit length.
			m_vTossDir = m_vTossEndPoint - m_vTossStartPoint;
			m_vTossDir = Quaternion.AngleAxis(fAngle, m_Camera.transform.up) * m_vTossDir;
			m_vTossDir.Normalize();

			// Camera Right Dir Fix!
			m_vTossDir.y = 0.0f;
			m_vTossDir.z = 0.0f;

			// Runs before FLY so the whole flight already carries the landing offset.
			CheckEndFlyPositionValidOrCalculateOffset(true);

			m_eState = eSTATE.STATE_FLY;
			m_fTimer = 0f;

			if (m_Callback != null)
			{
				m_Callback.Notify("THROW");
			}
		}

		public void OnMinigameUpdate()
		{
			switch (m_eState)
			{
				case eSTATE.STATE_INIT:
				{
					m_ThrowObject.transform.position = m_vTossStartPoint;
					m_eState = eSTATE.STATE_WAIT;

					// A negative wait, including one left over from a finished countdown, draws a
					// new random wait in [0,3) seconds.
					if (m_fWaitTime < 0.0f)
					{
						m_fWaitTime = Random.value * 3.0f;
					}

					if (m_Callback != null)
					{
						m_Callback.m_ThrowEntityTmp = this;
						m_Callback.Notify("INIT");
					}

					break;
				}

				case eSTATE.STATE_WAIT:
				{
					m_fWaitTime -= Time.deltaTime;

					if (m_fWaitTime < 0f && m_Callback.CanToss)
					{
						InitToss(0.0f);
						// Consumes the permission so the next toss needs a new grant.
						m_Callback.CanToss = false;
					}

					break;
				}

				case eSTATE.STATE_FLY:
				{
					bool bFlying = UpdateFly();

					if (!bFlying)
					{
						HandlyFlyFinished();
						// Set after HandlyFlyFinished has switched to DELAY, giving that state 0.5
						// s.
						m_fTimer = 0.5f;
					}

					break;
				}

				case eSTATE.STATE_DELAY:
				{
					m_fTimer -= Time.deltaTime;

					if (m_fTimer <= 0.0f)
					{
						m_fTimer = 0.0f;
						m_eState = eSTATE.STATE_FINISHED;
					}

					break;
				}

				case eSTATE.STATE_FINISHED:
				{
					if (m_bDebugScene)
					{
						// Only the debug scene loops; otherwise the throw stays finished until
						// Reset.
						m_eState = eSTATE.STATE_INIT;
					}

					break;
				}
			}
		}

		private Vector3 CalcFlyPosition(float fFlyFactor)
		{
			// Height is sin(pi t): about 0 at both ends, 1 at t = 0.5. After blending from m_tmp
			// toward the end and adding the arc and a t-scaled offset, x is replaced by an
			// ease-out, e.g. at t = 0.5 sin(pi/4) ≈ 71% of the way from m_tmp.x to the end x.
			fFlyFactor = Mathf.Clamp(fFlyFactor, 0.0f, 1.0f);
			float fHeight = Mathf.Sin(Mathf.PI * fFlyFactor);
			fHeight = Mathf.Clamp(fHeight, 0.0f, 1.0f);
			Vector3 fEnd = (m_vTossEndPoint + (m_fMaxTossX * m_vTossDir)) * fFlyFactor;
			fEnd += ((1 - fFlyFactor) * m_tmp);
			fEnd += (fHeight * m_Camera.transform.up * m_fMaxHeight);
			fEnd += (fFlyFactor * m_vThrowClippingAvoidOffset);
			fEnd.x = m_tmp.x + ((m_vTossEndPoint.x - m_tmp.x) * Mathf.Sin(fFlyFactor * Mathf.PI / 2));
			return fEnd;
		}

		public bool IsHit()
		{
			RaycastHit mRayInfo;
			Ray mRay = m_Camera.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(mRay, out mRayInfo))
			{
				// Counts a hit on an object named like this one only during progress 0.9..0.99,
				// and only once until Reset.
				if (mRayInfo.transform.name == this.transform.name
				    && m_fTimer >= 0.9f
					&& m_fTimer <= 0.99f
					&& !m_bHitFetched)
				{
					m_bHitFetched = true;
					return true;
				}
			}

			return false;
		}

		private bool UpdateFly()
		{
			// At the default speed 10 a flight lasts about 0.1 s, about 0.14 s when Slower.
			m_fTimer += (Time.deltaTime * m_fCurrentSpeed);
			Vector3 fPos = CalcFlyPosition(m_fTimer);

			m_ThrowObject.transform.position = fPos;

			if (rotate)
				transform.Rotate(Vector3.up, ((m_tmp.x > 0) ? m_fTmpRotationSpeed : -m_fTmpRotationSpeed) * Time.deltaTime, Space.World);

			if (m_fTimer >= 1.0f)
				return false;

			return true;
		}

		private void HandlyFlyFinished()
		{
			StopAnim();

			if (CheckEndFlyPositionValidOrCalculateOffset(false))
			{
				m_bSuccess = true;
			}
			else
			{
				m_bSuccess = false;
			}

			if (m_bDebugScene)
			{
				CDralaviaDebug.Log(" Hit Status: " + m_bSuccess.ToString());
			}

			m_eState = eSTATE.STATE_DELAY;

			m_Callback.m_ThrowEntityTmp = this;
			m_Callback.Notify("END");
		}

		private bool CheckEndFlyPositionValidOrCalculateOffset(bool bCalculate)
		{
			// Clearing first makes CalcFlyPosition(1) the uncorrected landing. Within
			// m_fMaxValidDiff the offset becomes the whole gap, so the flight ends exactly on
			// m_vTossEndPoint and the later check with bCalculate false succeeds; e.g. a 1.5 gap
			// passes, a 4 gap is a miss.
			if (bCalculate)
				m_vThrowClippingAvoidOffset = new Vector3(0f, 0f, 0f);

			Vector3 vPosDiff = m_vTossEndPoint - CalcFlyPosition(1.0f);
			float fDiff = vPosDiff.magnitude;

			if (fDiff < m_fMaxValidDiff)
			{
				if (bCalculate)
					m_vThrowClippingAvoidOffset = vPosDiff;

				return true;
			}
			else
			{
				if (bCalculate)
				{
					if (fDiff < m_fMinInvalidDiff)
					{
						m_vThrowClippingAvoidOffset.Normalize();
						m_vThrowClippingAvoidOffset *= -m_fMinInvalidDiff;
					}
					else
					{
						m_vThrowClippingAvoidOffset = new Vector3(0f, 0f, 0f);
					}
				}
			}

			return false;
		}
	}
}
