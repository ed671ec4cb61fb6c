/*
 * Pooled figure that picks a random material when it wakes and each time the pool hands it out.
 * When it leaves view, it returns its parent object to the pool.
 */
using System;
using UnityEngine;

namespace LanviVia
{
    public class CPlayer : MonoBehaviour
    {
        private CPlayerPool pool;
        [SerializeField]
        public Material[] m_PlayerMaterials;

        public CPlayerPool Pool { set { this.pool = value; } }

        private void Awake()
        {
            RandomMaterial();
        }

        public void RandomMaterial()
        {
            // Random.Range with ints excludes the upper bound, so any index from 0 to Length - 1
            // can be picked.
            base.GetComponentInChildren<MeshRenderer>().material = m_PlayerMaterials[UnityEngine.Random.Range(0, m_PlayerMaterials.Length)];
        }

        public void OnBecameInvisible()
        {
            // The pooled object is the parent, because the pool instantiates a template and finds
            // this component among its children.
            pool.Free(base.transform.parent.gameObject);
        }
    }
}
