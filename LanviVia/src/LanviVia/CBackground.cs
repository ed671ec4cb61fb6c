/*
 * Records a segment's half height, 9.95 by default, so segments can be stacked edge to edge. It
 * also tracks whether Unity's renderer callbacks currently report the object as visible.
 */
using UnityEngine;

namespace LanviVia
{
    public class CBackground : MonoBehaviour
    {
        /// <summary>
        /// Protected, so subclasses can set their own half height.
        /// </summary>
        protected float m_height = 9.95f;
        public float halfHeight { get { return m_height; } }

        private bool visible = false;
        public bool isVisible { get { return visible; } }

        public virtual void OnBecameVisible()
        {
            visible = true;
        }

        public virtual void OnBecameInvisible()
        {
            visible = false;
        }
    }
}
