/*
 * Moves one pooled match-3 stone and flashes it as a hint. Setting its grid x or y sets a target
 * local position of 165 units per column and 162 per row. While the stone is active, Update slides
 * it there at 850 units per second and reports isMoving until it arrives. While hinting, the
 * sprite's alpha rises and falls between 0 and 1 at one unit per second, and turning the hint off
 * restores full opacity. ReturnToPool needs the pool property to have been set.
 */
using UnityEngine;

namespace LanviVia
{
    public class CStone : MonoBehaviour
    {
        [SerializeField]
        private eSTONE m_type;
        private CStonePool m_pool;
        [SerializeField]
        private bool m_bSuper;
        private bool m_bMoving = false;
        private int m_x, m_y;
        public bool m_bActive = false;
        private bool m_bHinting = false;
        /// <summary>
        /// The target z is always 1, because the x and y setters change only their own axes.
        /// </summary>
        private Vector3 m_vGotoLocation = new Vector3(0.0f, 0.0f, 1.0f);

        public CHudMinigame_Match3 minigame = null;

        private bool m_bToTransparent = false;

        private tk2dSprite m_sprite = null;

        public eSTONE type
        {
            get { return m_type; }
        }

        public CStonePool pool
        {
            set { m_pool = value; }
        }

        public bool super
        {
            get { return m_bSuper; }
            set { m_bSuper = value; }
        }

        public bool isMoving
        {
            get { return m_bMoving; }
        }

        public int x
        {
            get { return m_x; }
            // x 2 targets local x 330, about 0.19 s of travel from column 0 at 850 units per
            // second.
            set { m_x = value; m_vGotoLocation.x = m_x * 165; m_bMoving = true; }
        }

        public int y
        {
            get { return m_y; }
            set { m_y = value; m_vGotoLocation.y = m_y * 162; m_bMoving = true; }
        }

        public bool isHinting
        {
            get { return m_bHinting; }
            // This needs m_sprite from Awake, since turning the hint off writes the sprite's
            // alpha.
            set
            {
                m_bHinting = value;
                CDralaviaDebug.Log("Hinting: " + value);
                if (!m_bHinting)
                {
                    Color color = m_sprite.color;
                    color.a = 1.0f;
                    m_sprite.color = color;
                }
            }
        }

        private void Awake()
        {
            m_sprite = GetComponent<tk2dSprite>();
        }

        public bool TypeEquals(CStone other)
        {
            return other != null && type == other.type;
        }

        public void ReturnToPool()
        {
            m_pool.Free(this);
        }

        private void Update()
        {
            if (m_bActive)
            {
                if (transform.localPosition != m_vGotoLocation)
                {
                    m_bMoving = true;
                    this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, m_vGotoLocation, 850.0f * Time.deltaTime);
                }
                else
                    m_bMoving = false;

                if (isHinting)
                {
                    Color color = m_sprite.color;

                    // The flag starts false, so hinting first fades in. Reaching 0 or 1 after the
                    // clamp flips the direction, giving a two-second cycle.
                    color.a = Mathf.Clamp(m_bToTransparent ? color.a - Time.deltaTime : color.a + Time.deltaTime, 0.0f, 1.0f);

                    if (color.a == 0.0f)
                        m_bToTransparent = false;
                    else if (color.a == 1.0f)
                        m_bToTransparent = true;

                    m_sprite.color = color;
                }
            }
        }
    }
}
