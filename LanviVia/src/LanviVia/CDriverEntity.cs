/*
 * Drives a vehicle model in the gyroscope minigame. It eases the steering tilt toward a clamped
 * target and lets a collision kick decay over time. It places the car sideways from a clamped
 * position factor, and launches one loose-object animation per collision. SetGyroCtrl must be
 * called before Update or NotifyCollide have any effect that depends on the controller. Reset
 * clears the motion state between rounds.
 */
using UnityEngine;
using LanviVia;

namespace LanviVia
{
    [AddComponentMenu("Minigames/Gyroscope/DriverEntity")]
    public class CDriverEntity : MonoBehaviour
    {
        private Vector3 m_vInitialPosition = new Vector3(0,0,0);
        /// <summary>
        /// Largest sideways shift: a position factor of -1..1 moves the model up to 8 units left or
        /// right of where it started.
        /// </summary>
        static float s_fMaxOffset = 8.0f;
        public bool m_bTranslateObstacles = false;
        private CGyroscopGameCtrl m_GyroGameCtrl = null;
        private CGroundTerrain m_GroundTerrain = null;
        private CTriggerForward m_TrigForward = null;
        /// <summary>
        /// Slot n-1 is played on the n-th collision; slots beyond the current collision count ride
        /// along with the driver.
        /// </summary>
        public CSingleShotAnim[] m_LooseObjects = new CSingleShotAnim[3];

        public ParticleSystem m_LooseParticle = null;
        public CLoopAnim m_TireAnim = null;

        private float m_fColRot;
        private float m_fSteerRot;
        private float m_fDstSteerRot;
        float m_fPosFactor;

        public void SetGyroCtrl(CGyroscopGameCtrl obj)
        {
            m_GyroGameCtrl = obj;
        }

        public void SetGroundTerrain(CGroundTerrain obj)
        {
            m_GroundTerrain = obj;
        }

        // Use this for initialization
        public void Awake()
        {
            m_vInitialPosition = gameObject.transform.localPosition;
            // The trigger helper in a child object reports hits back through NotifyCollide, so it
            // must exist before the first collision.
            m_TrigForward = gameObject.GetComponentInChildren<CTriggerForward>();
            CDralaviaDebug.Assert(m_TrigForward != null, "Driver has no Trigger Forward helper");
            m_TrigForward.SetDriverEntity(this);
            Animation anims = gameObject.GetComponentInChildren<Animation>();
            // Plays every state of the first Animation found in the children at 1.5 times normal
            // speed.
            foreach(AnimationState animState in anims)
                animState.speed = 1.5f;
        }

        public void Reset()
        {
            m_fColRot = 0.0f;
            m_fSteerRot = 0.0f;
            m_fDstSteerRot = 0.0f;
            m_fPosFactor = 0.0f;

            if( m_bTranslateObstacles && m_LooseObjects != null)
            {
                foreach (CSingleShotAnim anim in m_LooseObjects)
                {
                    if (anim != null )
                        anim.ResetFrame();
                }
            }

        }



        public void SetSteerRotation( float fValue )
        {
            // Limits the steering target to ±0.2; Update multiplies by -20, so the steering tilt
            // never exceeds 4 degrees.
            m_fDstSteerRot = Mathf.Clamp(fValue, -0.2f, 0.2f);
        }

        // Update is called once per frame
        public void Update()
        {
            if (m_TireAnim != null && m_GyroGameCtrl != null)
            {
                if (m_GyroGameCtrl.IsDriving)
                {
                    m_TireAnim.Play();
                }
                else
                {
                    m_TireAnim.Stop();
                }
            }


            // The collision tilt of ±20 degrees decays toward zero at the drive speed per second
            // and is snapped to 0 rather than overshooting.
            if(m_fColRot > 0.0f )
            {
                m_fColRot -= Time.deltaTime * m_GyroGameCtrl.GetDriveSpeed;
                if(m_fColRot < 0.0f )
                {
                    m_fColRot = 0.0f;
                }
            }
            else if(m_fColRot < 0.0f )
            {
                m_fColRot += Time.deltaTime * m_GyroGameCtrl.GetDriveSpeed;
                if (m_fColRot > 0.0f)
                {
                    m_fColRot = 0.0f;
                }
            }

            // Exponential easing: each frame closes about 4·deltaTime of the remaining gap to the
            // steering target.
            m_fSteerRot = Mathf.Lerp(m_fSteerRot, m_fDstSteerRot, Time.deltaTime * 4.0f );
            
            gameObject.transform.localRotation = Quaternion.Euler(0, 0, m_fColRot + m_fSteerRot * -20.0f );
            gameObject.transform.localPosition = m_vInitialPosition + m_fPosFactor * new Vector3(CDriverEntity.s_fMaxOffset, 0, 0);

            if( m_GyroGameCtrl != null && m_bTranslateObstacles)
            { 
                uint numCollide = m_GyroGameCtrl.GetNumCollisions;
                if (m_LooseObjects != null)
                {
                    uint i = 0;
                    foreach (CSingleShotAnim anim in m_LooseObjects)
                    {
                        i++;
                        // i counts from 1, so with 2 collisions only the third slot (index 2)
                        // still follows the car; the used ones stay where they were launched.
                        if (i > numCollide && anim != null)
                        {
                            anim.gameObject.transform.position = gameObject.transform.position;
                            anim.gameObject.transform.localRotation = Quaternion.Euler(0, 0, m_fColRot + m_fSteerRot * -20.0f);
                        }
                    }
                }
            }
            
        }

        public void NotifyCollide(Collider other)
        {
            if (m_GyroGameCtrl != null)
            {
                if ( m_LooseParticle != null)
                    m_LooseParticle.Emit(1);

                // The car tilts away from the side the obstacle is on: -20 degrees if it is to the
                // left, +20 if it is to the right.
                if (other.gameObject.transform.position.x < gameObject.transform.position.x)
                    m_fColRot = -20.0f;
                else
                    m_fColRot = 20.0f;

                m_GyroGameCtrl.NotifyCollide(other);
                // Read after the controller has counted this hit, so the first collision plays
                // slot 0.
                uint idx = m_GyroGameCtrl.GetNumCollisions - 1;
                if (m_LooseObjects != null && m_LooseObjects.Length > idx && m_LooseObjects[idx] != null)
                {
                    m_LooseObjects[idx].gameObject.transform.position = gameObject.transform.position;
                    m_LooseObjects[idx].Play();
                }

            }
            
        }

        public void SetPosFactor( float fValue )
        {
            // A factor of 0.5 puts the model 4 units to the right of its initial local position.
            m_fPosFactor = Mathf.Clamp(fValue, -1.0f, 1.0f);
        }

    }
}
