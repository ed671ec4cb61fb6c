/*
 * An obstacle on a rotating ground that sits in one of four lanes, rides the ground's rotation,
 * and resets once it has turned past a removal angle. Place sets a lane, and InitialPlacement also
 * sets a starting rotation and updates the transform at once. GameUpdate adds the terrain's
 * GetLoopRotate to the rotation, resets the obstacle at the limit and calls UpdatePosition.
 * UpdatePosition turns the lane into an x offset from the authored position and sets the x
 * rotation. Rotation only advances after SetGroundTerrain has been called.
 */
using UnityEngine;

namespace LanviVia
{
    [AddComponentMenu("Minigames/Gyroscope/ObstacleEntity")]
    public class CObstacleEntity : MonoBehaviour
    {
        public enum eTYPE
        {
            TYPE_0 = 0,
            TYPE_1 = 1,
            TYPE_2 = 2,
            TYPE_3 = 3,
            TYPE_4 = 4,
            TYPE_5 = 5,
            TYPE_6 = 6,
            TYPE_7 = 7
        };
        public enum ePLACEMENT
        {
            PLACE_NONE = -1,
            PLACE_LEFT = 0,
            PLACE_RIGHT = 1,
            PLACE_MID_LEFT = 2,
            PLACE_MID_RIGHT = 3,
            /// <summary>
            /// PLACE_MAX and PLACE_COLLIDE share the value 4, which no switch in this class
            /// handles.
            /// </summary>
            PLACE_MAX = 4,
            PLACE_COLLIDE = 4,
        };

        private CGroundTerrain m_GroundTerrain = null;
        public bool m_bUsePreview = false;
        public ePLACEMENT m_ePlacement = ePLACEMENT.PLACE_NONE;
        private Vector3 m_vInitialPos = new Vector3(0.0f, 0.0f, 0.0f);
        /// <summary>
        /// Lane values are multiplied by 8 for the x offset, so ±0.85 moves ±6.8 units and ±0.3
        /// moves ±2.4. The angle starts at -100 plus the accumulated rotation, the removal angle is
        /// 30, and the preview limit is -70.
        /// </summary>
        static float s_fMaxOffset = 8.0f;
        static float s_fOffsetRot = -100.0f;
        static float s_fOffsetScreenRot = -70.0f;
        static float s_RemoveAngle = 30.0f;
        private float m_fPlacement = 0.0f;
        private float m_fCurRot = 0.0f;
        public bool m_bDidCollide = false;

        [SerializeField]
        public eTYPE m_eType = eTYPE.TYPE_0;

        public bool IsPlaced
        {
            get
            {
                return m_ePlacement != ePLACEMENT.PLACE_NONE;
            }
        }

        public void SetGroundTerrain(CGroundTerrain obj)
        {
            m_GroundTerrain = obj;
        }

        // Use this for initialization
        public void Awake()
        {
            // Kept so that lane offsets are applied relative to the authored position.
            m_vInitialPos = gameObject.transform.localPosition;
            Init(false);
        }

        /// <summary>
        /// Clears placement, rotation and the collide flag, keeps the given preview flag, and hides
        /// the visible child.
        /// </summary>
        public void Init(bool bUsePreview)
        {
            m_ePlacement = ePLACEMENT.PLACE_NONE;
            m_fCurRot = 0.0f;
            m_bUsePreview = bUsePreview;
            m_fPlacement = 0.0f;
            m_bDidCollide = false;
            SetActive(false);
        }

        public void GameUpdate()
        {
            if (IsPlaced == true && m_GroundTerrain != null)
            {
                m_fCurRot += m_GroundTerrain.GetLoopRotate;
                // Removal needs 130 degrees of accumulated rotation (-100 + 130 = 30); at 2 per
                // update that takes 65 updates.
                if (s_fOffsetRot + m_fCurRot >= s_RemoveAngle)
                {
                    Init(m_bUsePreview);
                }
            }
            UpdatePosition();
        }

        private void SetActive(bool bActive)
        {
            // Expects at least one child; the first child is the part that is shown and hidden.
            if (gameObject.transform.GetChild(0) != null)
            {
                gameObject.transform.GetChild(0).gameObject.SetActive(bActive);
            }
        }

        public void UpdatePosition()
        {
            switch (m_ePlacement)
            {
                // An unplaced obstacle is reset on every call, so it stays hidden at offset 0.
                case ePLACEMENT.PLACE_NONE:
                    {
                        Init(m_bUsePreview);
                    }
                    break;
                case ePLACEMENT.PLACE_LEFT:
                    {
                        m_fPlacement = 0.85f;
                        SetActive(true);
                    }
                    break;

                case ePLACEMENT.PLACE_RIGHT:
                    {
                        m_fPlacement = -0.85f;
                        SetActive(true);
                    }
                    break;

                case ePLACEMENT.PLACE_MID_LEFT:
                    {
                        m_fPlacement = 0.3f;
                        SetActive(true);
                    }
                    break;

                case ePLACEMENT.PLACE_MID_RIGHT:
                    {
                        m_fPlacement = -0.3f;
                        SetActive(true);
                    }
                    break;

            }
            // Lane values already lie within ±1; the clamp bounds the offset to ±8 units.
            m_fPlacement = Mathf.Clamp(m_fPlacement, -1.0f, 1.0f);

            gameObject.transform.localPosition = m_vInitialPos + m_fPlacement * new Vector3(s_fMaxOffset, 0.0f, 0.0f);

            // With preview, the angle is held at 70 degrees until the sum passes -70. For example,
            // rotation 10 gives a sum of -90, which is held at 70, while rotation 40 gives -60,
            // which becomes 60. Without preview, the obstacle starts at 100 degrees.
            if (m_bUsePreview)
            {
                if (s_fOffsetRot + m_fCurRot < s_fOffsetScreenRot)
                {
                    gameObject.transform.localRotation = Quaternion.Euler(-s_fOffsetScreenRot, 0.0f, 0.0f);
                }
                else
                {
                    gameObject.transform.localRotation = Quaternion.Euler(-(s_fOffsetRot + m_fCurRot), 0.0f, 0.0f);
                }
            }
            else
            {
                gameObject.transform.localRotation = Quaternion.Euler(-(s_fOffsetRot + m_fCurRot), 0.0f, 0.0f);
            }
        }

        /// <summary>
        /// Both this and Place call Init first, which hides the obstacle. This method then sets the
        /// starting rotation fRot and applies the position immediately.
        /// </summary>
        public void InitialPlacement(ePLACEMENT place, float fRot)
        {
            switch (place)
            {
                case ePLACEMENT.PLACE_NONE:
                    {
                        Init(m_bUsePreview);
                    }
                    break;

                case ePLACEMENT.PLACE_LEFT:
                case ePLACEMENT.PLACE_RIGHT:
                case ePLACEMENT.PLACE_MID_LEFT:
                case ePLACEMENT.PLACE_MID_RIGHT:
                    {
                        Init(m_bUsePreview);

                        m_ePlacement = place;
                        m_fCurRot = fRot;
                    }
                    break;
            }
            UpdatePosition();
        }

        /// <summary>
        /// Starts the obstacle at rotation 0, and the transform only changes on the next GameUpdate
        /// or UpdatePosition call.
        /// </summary>
        public void Place(ePLACEMENT place)
        {
            switch (place)
            {
                case ePLACEMENT.PLACE_NONE:
                    {
                        Init(m_bUsePreview);
                    }
                    break;

                case ePLACEMENT.PLACE_LEFT:
                case ePLACEMENT.PLACE_RIGHT:
                case ePLACEMENT.PLACE_MID_LEFT:
                case ePLACEMENT.PLACE_MID_RIGHT:
                    {
                        Init(m_bUsePreview);

                        m_ePlacement = place;
                    }
                    break;
            }
        }
    }
}
