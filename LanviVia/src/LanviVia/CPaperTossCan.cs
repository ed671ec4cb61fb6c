/*
 * Knock-down can for the paper-toss minigame. Start records its starting pose and rigidbody, which
 * ResetCan needs. StartExplosion releases the physics and blows the can away from a given origin,
 * and ResetCan restores the recorded pose and freezes it again.
 */
using UnityEngine;

namespace LanviVia
{
	public class CPaperTossCan : MonoBehaviour
	{
        private Vector3 m_vStartPosition;
        private Quaternion m_qStartRotation;
        private Rigidbody m_rigidbody;
        [SerializeField]
        private Transform m_vExplosionOrigin;
        private float m_fTimer = 0.0f;
        private bool m_bFade = false;
        Material m_material = null;


		// Use this for initialization
		void Start ()
		{
            m_vStartPosition = transform.localPosition;
            m_qStartRotation = transform.localRotation;
            m_rigidbody = GetComponent<Rigidbody>();
            // In Unity, reading .material gives this renderer its own material instance.
            m_material = GetComponent<Renderer>().material;
		}

        public void ResetCan()
        {
            transform.localPosition = m_vStartPosition;
            transform.localRotation = m_qStartRotation;
            m_rigidbody.velocity = Vector3.zero;
            // Kinematic again, so the restored can stays still until the next explosion.
            m_rigidbody.isKinematic = true;
            m_bFade = false;
        }

        public void StartExplosion()
        {
            m_rigidbody.isKinematic = false;
            // Force 2000 from the origin's world position, acting within a radius of 100.
            m_rigidbody.AddExplosionForce(2000.0f, m_vExplosionOrigin.position, 100.0f);
            m_bFade = true;
        }

        // Update is called once per frame
        void Update()
        {
		}
	}
}
