/*
 * Forwards trigger hits with obstacles to the driver. The obstacle's flag makes each obstacle
 * notify only once, even if it enters again. Does nothing until SetDriverEntity is called.
 */
using UnityEngine;

namespace LanviVia
{
    [AddComponentMenu("Minigames/Gyroscope/TriggerForward")]
    public class CTriggerForward : MonoBehaviour
    {
        private CDriverEntity m_DriverEntity = null;

        public void SetDriverEntity(CDriverEntity obj)
        {
            m_DriverEntity = obj;
        }

        public void Awake()
        {
        }

        public void OnTriggerEnter(Collider other)
        {
            if (m_DriverEntity != null)
            {
                CObstacleEntity obj = other.GetComponentInParent<CObstacleEntity>();
                if (obj.m_bDidCollide == false)
                {
                    obj.m_bDidCollide = true;
                    m_DriverEntity.NotifyCollide(other);
                }
            }
        }
        
    }
}
