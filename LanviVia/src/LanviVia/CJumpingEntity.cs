/*
 * Player entity of the jump-up minigame. Each OnUpdate, while the game is in the play state, it
 * low-pass filters the device tilt into a horizontal velocity. It lets the camera follow upward
 * and then integrates velocity and acceleration through OnFixedUpdate. The Minigame property must
 * be set before play; bounces call SetYVelocityToMax, and leaving the view decides win or loss.
 */
using UnityEngine;

namespace LanviVia
{
    class CJumpingEntity : MonoBehaviour
    {
        public const float LOW_PASS_FILTER_FACTOR_X = 10.0f;
        public const float LOW_PASS_FILTER_FACTOR_Y = 10.0f;
        public const float LOW_PASS_FILTER_FACTOR_Z = 10.0f;
        public const float HORIZ_ACCEL_CLAMP_MIN = -0.3f;
        public const float HORIZ_ACCEL_CLAMP_MAX = 0.3f;

        [SerializeField]
        public Vector3 m_vMaxVelocity;
        [SerializeField]
        public Vector3 m_vAcceleration;
        [SerializeField]
        public Vector3 m_vVelocity;
        [SerializeField]
        public Camera m_camera;
        Vector3 tmp = new Vector3();
        private float m_fRightBound;
        private float m_fLeftBound;
        bool leftWasDown = false;
        bool rightWasDown = false;
        private CHudMinigame_JumpUp m_minigame;
        private Vector3 m_lowPassAccelerometerValue = Vector3.zero;

        public CHudMinigame_JumpUp Minigame
        {
            set { m_minigame = value; }
        }

        // Use this for initialization
        public void Awake()
        {
            // Both bound objects must exist by these names; their local x values limit where the
            // entity can move sideways.
            m_fLeftBound = GameObject.Find("LeftBound").transform.localPosition.x;
            m_fRightBound = GameObject.Find("RightBound").transform.localPosition.x;
        }

        public void OnFixedUpdate()
        {
            if (m_minigame != null && m_minigame.GetMinigameState() == CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY)
            {
                // Called from OnUpdate, so deltaTime here is the frame time; velocity grows by
                // acceleration per second.
                m_vVelocity += Time.deltaTime * m_vAcceleration;

                // Tilts the entity by its current velocity in degrees on each call.
                transform.Rotate(transform.InverseTransformDirection(Vector3.left), m_vVelocity.y);
                transform.Rotate(transform.InverseTransformDirection(Vector3.up), m_vVelocity.x);

                tmp = transform.localPosition + m_vVelocity * Time.deltaTime;
                // RightBound's x is used as the minimum and LeftBound's as the maximum.
                tmp.x = Mathf.Clamp(tmp.x, m_fRightBound, m_fLeftBound);
                transform.localPosition = tmp;
            }
        }

        public void Reset()
        {
            transform.localPosition = new Vector3(0, -4.3f, -70);
            m_vVelocity.x = 0.0f;
            gameObject.SetActive(true);
        }

        public Vector3 LowPassFilterAccelerometer()
        {
            // Each axis closes 10·deltaTime of the gap to the raw accelerometer reading per frame,
            // which smooths out sensor jitter.
            m_lowPassAccelerometerValue.x = Mathf.Lerp(m_lowPassAccelerometerValue.x, Input.acceleration.x, LOW_PASS_FILTER_FACTOR_X * Time.deltaTime);
            m_lowPassAccelerometerValue.y = Mathf.Lerp(m_lowPassAccelerometerValue.y, Input.acceleration.y, LOW_PASS_FILTER_FACTOR_Y * Time.deltaTime);
            m_lowPassAccelerometerValue.z = Mathf.Lerp(m_lowPassAccelerometerValue.z, Input.acceleration.z, LOW_PASS_FILTER_FACTOR_Z * Time.deltaTime);
            return m_lowPassAccelerometerValue;
        }

        public void OnUpdate()
        {
            if (m_minigame == null || m_minigame.GetMinigameState() != CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY)
                return;

            Vector3 accel = LowPassFilterAccelerometer();
            float accel_x = accel.x;
            accel_x = Mathf.Clamp(accel_x, HORIZ_ACCEL_CLAMP_MIN, HORIZ_ACCEL_CLAMP_MAX);
            // Maps -0.3..0.3 to -1..1; a tilt of 0.15 gives (0.45 / 0.6)·2 - 1 = 0.5 and so a
            // velocity of -6.5.
            accel_x = ((accel_x - HORIZ_ACCEL_CLAMP_MIN) / (HORIZ_ACCEL_CLAMP_MAX - HORIZ_ACCEL_CLAMP_MIN)) * 2.0f - 1.0f;

            m_vVelocity.x = -accel_x * 13.0f;

            // The camera only follows upward and never passes EndY - 5.6; its x and z are set to
            // 0.
            if (transform.position.y > m_camera.transform.position.y)
            {
                tmp = transform.position;
                tmp.x = 0;
                tmp.y = Mathf.Min(m_minigame.EndY - 5.6f, transform.position.y);
                tmp.z = 0;
                m_camera.transform.position = tmp;
            }

            OnFixedUpdate();
        }

        public void OnBecameInvis()
        {
            if (m_minigame.CurState == CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY)
            {
                // When the entity leaves the view the game ends: below the camera counts as a
                // loss, otherwise as a win.
                if (transform.position.y < m_camera.transform.position.y)
                {
                    m_minigame.ChangeMinigameState(CGuiHudMinigameBase.eMINIGAME_STATE.MG_LOOSE);
                }
                else
                {
                    m_minigame.ChangeMinigameState(CGuiHudMinigameBase.eMINIGAME_STATE.MG_WIN);
                }

                gameObject.SetActive(false);
            }
        }

        public void SetYVelocityToMax()
        {
            m_vVelocity.y = m_vMaxVelocity.y;
            m_minigame.PlayHit();
        }

    }
}
