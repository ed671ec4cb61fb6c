/*
 * Slides the object sideways from its starting local position in proportion to a steer value in
 * [-1,1]. The value moves toward a target at 1.25 per second, so a full offset of 8 units is
 * reached after 0.8 s from center. GameUpdate must be called from outside each frame to advance
 * it.
 */
using UnityEngine;

namespace LanviVia
{
    [AddComponentMenu("Minigames/Gyroscope/PreDriverEntity")]
    public class CPreDriverEntity : MonoBehaviour
    {
        /// <summary>
        /// Offset in local x at steer value 1; steer value 0.5 gives 4.
        /// </summary>
        private static float s_fMaxOffset = 8.0f;

        private float m_fCurSteerValue = 0.0f;

        private float m_fDstSteerValue = 0.0f;

        //确保Awake方法是被这个物体调用了的.
        private bool m_bAwaked = false;

        private Vector3 m_vInitialPosition = new Vector3(0.0f, 0.0f, 0.0f);
        
        /// <summary>
        /// Captures the rest position that every later position is relative to.
        /// </summary>
        public void Awake()
        {
            m_vInitialPosition = this.gameObject.transform.localPosition;
            m_bAwaked = true;
        }

        public void Reset()
        {
            if (!m_bAwaked)
            {
                return;
            }

            m_fCurSteerValue = 0.0f;
            m_fDstSteerValue = 0.0f;
            UpdatePosition();
        }

        public void SetDstValue(float fValue)
        {
            // Targets outside [-1,1] are clamped.
            m_fDstSteerValue = Mathf.Clamp(fValue, -1.0f, 1.0f);
        }

        public void GameUpdate()
        {
            UpdateSteerValue();
            UpdatePosition();
        }
        
        private void UpdateSteerValue()
        {
            if (m_fDstSteerValue != m_fCurSteerValue)
            {
                // The epsilon margins skip changes too small to count, and an overshoot in either
                // direction snaps to the target.
                if (m_fCurSteerValue > m_fDstSteerValue + float.Epsilon)
                {
                    m_fCurSteerValue -= Time.deltaTime *1.25f;//move speed 移动速度.
                    if (m_fCurSteerValue < m_fDstSteerValue)
                    {
                        m_fCurSteerValue = m_fDstSteerValue;
                    }
                }
                else if (m_fCurSteerValue < m_fDstSteerValue - float.Epsilon)
                {
                    m_fCurSteerValue += Time.deltaTime *1.25f;//move speed 移动速度.
                    if (m_fCurSteerValue > m_fDstSteerValue)
                    {
                        m_fCurSteerValue = m_fDstSteerValue;
                    }
                }
            }
        }
        
        private void UpdatePosition()
        {
            this.gameObject.transform.localPosition = m_vInitialPosition + m_fCurSteerValue * new Vector3(s_fMaxOffset, 0.0f, 0.0f);
        }
    }
}
