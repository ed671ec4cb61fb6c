/*
 * Background piece with a fixed height that hands its parent object back to its pool once it
 * leaves view, so Pool must be assigned first.
 */
using UnityEngine;

namespace LanviVia
{
    public class CFiller : CBackground
    {
        private CFillerPool pool;
        public CFillerPool Pool
        {
            set
            {
                pool = value;
            }
        }
            
        public CFiller() : base()
        {
            m_height = 3.3471384f;
        }

        public override void OnBecameInvisible()
        {
            base.OnBecameInvisible();
            pool.Free(transform.parent.gameObject);
        }
    }
}
