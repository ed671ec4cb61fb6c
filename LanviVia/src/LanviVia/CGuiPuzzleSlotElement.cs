/*
 * Puzzle slot button that eases its rotation and world position toward target values each screen
 * update. It snaps to the target once within 1 degree or 1 unit. Rotations are kept in degrees and
 * applied as negative z, so the targets added by AddRotate turn the piece in 90-degree steps. Init
 * and SetPosition set the current and target values together, so those changes do not animate.
 */
using UnityEngine;

namespace LanviVia
{
    namespace Puzzle
    {
        [dralaviaCreateWrapper]
        public class CGuiPuzzleSlotElement : CGuiButton
        {
            private Vector3 m_vPos = Vector3.zero;
            private Vector3 m_vDstPos = Vector3.zero;
            private float m_fRotation;
            private float m_fDstRotation;

            public bool IsRoationZero()
            {
                // True only within 0.1 degrees, which the snap in ScreenUpdate reaches by setting
                // the rotation exactly to the wrapped target.
                if (Mathf.Abs(m_fRotation) < 0.1f)
                    return true;
                return false;
            }

            public void Init(Vector3 pos, float Rotation)
            {
                m_fRotation = Rotation;
                m_fDstRotation = Rotation;
                SetPosition(pos);
                gameObject.transform.localRotation = Quaternion.Euler(0, 0, -m_fRotation);
            }


            public override void ScreenUpdate()
            {
                base.ScreenUpdate();

                if (IsRotating()) {
                    // Closes about 8·deltaTime of the remaining angle each frame until IsRotating
                    // turns false.
                    m_fRotation = Mathf.Lerp( m_fRotation, m_fDstRotation, Time.deltaTime * 8.0f);
                    if (!IsRotating()) {
                        // Wraps the target below 360 only once the turn has finished; rotating
                        // from 270 to 360 ends at exactly 0.
                        while (m_fDstRotation >= 360.0f) {
                            m_fDstRotation -= 360.0f;
                        }
                        m_fRotation = m_fDstRotation;
                    }
                    gameObject.transform.localRotation = Quaternion.Euler(0, 0, -m_fRotation);
                }

                if (IsMoving()) {
                    // Moves in world space, closing about 8·deltaTime of the gap per frame; within
                    // 1 unit it snaps to the destination.
                    m_vPos = Vector3.Lerp( m_vPos, m_vDstPos, Time.deltaTime * 8.0f);
                    if (!IsMoving()) {
                        m_vPos = m_vDstPos;
                    }
                    gameObject.transform.position = m_vPos;
                }

            }



            public bool IsMoving()
            {
                if ((m_vPos - m_vDstPos).magnitude > 1.0f)
                    return true;
                else
                    return false;
            }

            public void SetPosition(Vector3 vPos)
            {
                m_vPos = vPos;
                m_vDstPos = vPos;
                gameObject.transform.position = m_vPos;
            }

            public void SetDstPosition(Vector3 vPos)
            {
                m_vDstPos = vPos;
            }


            public bool IsRotating()
            {
                if (Mathf.Abs(m_fDstRotation - m_fRotation) > 1.0f)
                    return true;
                else
                    return false;
            }

            public void AddRotate()
            {
                m_fDstRotation += 90.0f;
            }

            public void RotateCorrect()
            {
                // Turns back toward 0 from whatever angle the piece has, for example from 270 down
                // through 180 rather than on to 360.
                m_fDstRotation = 0.0f;
            }
        }
    }
}
