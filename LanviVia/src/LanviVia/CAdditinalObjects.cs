/*
 * Places one optional roadside object on the rotating ground and tilts it as the ground turns. A
 * placement value picks a fixed sideways offset from the spot the object held when it woke. The
 * controller calls SetGroundTerrain once, then Place or InitialPlacement to put the object out,
 * and GameUpdate every frame. GameUpdate adds the terrain's loop rotation to the tilt and, once
 * the object has turned far enough, clears it with Init, which hides its first child. Unplaced
 * objects stay hidden at their start position.
 */
using UnityEngine;

namespace LanviVia
{
    [AddComponentMenu("Minigames/Gyroscope/AdditionalObjects")]
    public class CAdditinalObjects : MonoBehaviour
    {
        private CGroundTerrain m_GroundTerrain = null;
        public void SetGroundTerrain(CGroundTerrain obj)
        {
            m_GroundTerrain = obj;
        }

        /// <summary>
        /// PLACE_MAX and PLACE_COLLIDE share the value 4, and Place and InitialPlacement ignore it,
        /// so only the values 0 to 3 put an object out.
        /// </summary>
        public enum ePLACEMENT
        {
            PLACE_NONE = -1,
            PLACE_LEFT,
            PLACE_RIGHT,
            PLACE_MID_LEFT,
            PLACE_MID_RIGHT,
            PLACE_MAX = 4,
            PLACE_COLLIDE = 4,
        }
        public ePLACEMENT m_ePlacement = ePLACEMENT.PLACE_NONE;
        private float m_fPlacement = 0.0f;
        private Vector3 m_vInitialPos = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary>
        /// This is the full sideways offset in local units. A placement factor of 1 or -1 moves the
        /// object this far along local x, so PLACE_MID_LEFT (0.3) shifts it by 2.4.
        /// </summary>
        static private float s_fMaxOffset = 8.0f;

        /// <summary>
        /// This is the base tilt added to m_fCurRot, and the local x rotation is -(s_fOffsetRot +
        /// m_fCurRot). Right after InitialPlacement with 40 that is 60 degrees. With s_RemoveAngle
        /// at 30, the object is cleared once m_fCurRot reaches 130.
        /// </summary>
        static private float s_fOffsetRot = -100.0f;
        static private float s_fOffsetScreenRot = -70.0f;

        private float m_fCurRot = 0.0f;
        static private float s_RemoveAngle = 30.0f;

        public enum eTYPE
        {
            TYPE_0,
            TYPE_1,
        }
        [SerializeField]
        public eTYPE m_eType = eTYPE.TYPE_0;

        public bool IsPlaced
        {
            get
            {
                return (m_ePlacement != ePLACEMENT.PLACE_NONE);
            }
        }


        /// <summary>
        /// The local position is captured once here, and UpdatePosition always adds its offset to
        /// this base, so offsets never accumulate.
        /// </summary>
        public void Awake()
        {
            Vector3 v3Prev = new Vector3(gameObject.transform.localPosition.x,
                                         gameObject.transform.localPosition.y,
                                         gameObject.transform.localPosition.z);

            m_vInitialPos = v3Prev;

            Init();
        }

        /// <summary>
        /// Returns the object to the unplaced state and hides it. The position is only refreshed by
        /// the next UpdatePosition, which with factor 0 puts the object back at its base.
        /// </summary>
        public void Init()
        {
            m_ePlacement = ePLACEMENT.PLACE_NONE;
            m_fCurRot = 0.0f;
            m_fPlacement = 0.0f;
            SetActive(false);
        }

        public void GameUpdate()
        {
            if (IsPlaced && m_GroundTerrain != null)
            {
                // The loop rotation is added on every frame the object is placed, so the tilt
                // follows the terrain. When the sum passes s_RemoveAngle, the object is cleared
                // and becomes free for the controller's next trigger.
                m_fCurRot += m_GroundTerrain.GetLoopRotate;
                if (s_fOffsetRot + m_fCurRot >= s_RemoveAngle)
                {
                    Init();
                }
            }
            UpdatePosition();
        }

        /// <summary>
        /// Only the first child is toggled, so the object itself stays active and reachable by the
        /// controller while hidden.
        /// </summary>
        private void SetActive(bool bActive)
        {
            if (gameObject.transform.GetChild(0) != null)
            {
                gameObject.transform.GetChild(0).gameObject.SetActive(bActive);
            }
        }

        public void UpdatePosition()
        {
            // The placement factor is rewritten from the enum on every call. PLACE_NONE goes
            // through Init, which also sets the factor to 0.
            switch (m_ePlacement)
            {
                case ePLACEMENT.PLACE_NONE:
                    Init();
                    break;
                case ePLACEMENT.PLACE_LEFT:
                    {
                        m_fPlacement = 1.0f;
                        SetActive(true);
                    }
                    break;
                case ePLACEMENT.PLACE_RIGHT:
                    {
                        m_fPlacement = -1.0f;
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
            m_fPlacement = Mathf.Clamp(m_fPlacement, -1.0f, 1.0f);
            gameObject.transform.localPosition = m_vInitialPos + m_fPlacement * new Vector3(s_fMaxOffset, 0.0f, 0.0f);
            gameObject.transform.localRotation = Quaternion.Euler(new Vector3(-(s_fOffsetRot + m_fCurRot), 0.0f, 0.0f));
        }

        public void InitialPlacement(ePLACEMENT place, float fRot)
        {
            switch (place)
            {
                case ePLACEMENT.PLACE_NONE:
                    Init();
                    break;
                case ePLACEMENT.PLACE_LEFT:
                case ePLACEMENT.PLACE_RIGHT:
                case ePLACEMENT.PLACE_MID_LEFT:
                case ePLACEMENT.PLACE_MID_RIGHT:
                    {
                        Init();
                        m_ePlacement = place;
                        m_fCurRot = fRot;
                    }
                    break;
            }
            UpdatePosition();
        }

        /// <summary>
        /// Unlike InitialPlacement, this starts the tilt at 0 (through Init) and does not move the
        /// object. Position and visibility follow on the next GameUpdate.
        /// </summary>
        public void Place(ePLACEMENT place)
        {
            switch (place)
            {
                default:
                    break;
                case ePLACEMENT.PLACE_NONE:
                    Init();
                    break;
                case ePLACEMENT.PLACE_LEFT:
                case ePLACEMENT.PLACE_RIGHT:
                case ePLACEMENT.PLACE_MID_LEFT:
                case ePLACEMENT.PLACE_MID_RIGHT:
                    {
                        Init();
                        m_ePlacement = place;
                    }
                    break;
            }
        }
    }
}
