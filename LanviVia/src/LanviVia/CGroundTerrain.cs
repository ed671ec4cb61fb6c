/*
 * Rotates the ground about its local x axis while the controller reports driving. Nothing happens
 * until SetGyroCtrl is called, and GameUpdate must be called from outside each frame.
 */
using UnityEngine;

namespace LanviVia
{
    [AddComponentMenu("Minigames/Gyroscope/GroundTerrain")]
    public class CGroundTerrain : MonoBehaviour
    {
        public float m_fGroundRotation = 0.0f; //地面旋转的角度，用于控制地球的旋转

        private CGyroscopGameCtrl m_GyroGameCtrl = null; //游戏控制

        private float m_fLoopRotation = 0.0f; //地球实时的旋转度数

        private float m_fDriveSpeed = 40.0f; //地球旋转的速度

        public float GetLoopRotate
        {
            get { return m_fLoopRotation; }
        }

        public void SetGyroCtrl(CGyroscopGameCtrl obj)
        {
            m_GyroGameCtrl = obj;
        }

        public void SetDriveSpeed(float speed)
        {
            m_fDriveSpeed = speed;
        }

        public void Awake()
        {
        }

        /// <summary>
        /// Example: speed 40 and a frame of 0.02 s add 0.8 degrees. The per-frame amount stays
        /// readable through GetLoopRotate and is 0 while not driving.
        /// </summary>
        public void GameUpdate()
        {
            if (m_GyroGameCtrl == null)
            {
                return;
            }

            if (m_GyroGameCtrl.IsDriving)
            {
                m_fLoopRotation = Time.deltaTime*m_fDriveSpeed;
                m_fGroundRotation += m_fLoopRotation;
                if (m_fGroundRotation >= 360.0f)
                {
                    // Subtracts 360 once the angle reaches 360, keeping it small for forward
                    // motion.
                    m_fGroundRotation -= 360.0f;
                }
            }
            else
            {
                m_fLoopRotation = 0.0f;
            }

            // Applies the angle negated, so increasing it turns the ground the opposite way round
            // x.
            this.transform.localRotation = Quaternion.Euler(-m_fGroundRotation, 0.0f, 0.0f);
        }
    }
}
