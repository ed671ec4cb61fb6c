/*
 * Passes Unity's OnBecameInvisible callback on to the assigned m_caller entity.
 */
using UnityEngine;

namespace LanviVia
{
    internal class CVisiblityListener : MonoBehaviour
    {
       [SerializeField] public CJumpingEntity  m_caller;

        void OnBecameInvisible() 
        {
            m_caller.OnBecameInvis() ;
        }
    }
}
