/*
 * Spins this object about its local x axis, one full turn per second, while the linked controller
 * reports driving.
 */
using UnityEngine;

namespace LanviVia
{
    public class CRotateBall : MonoBehaviour
    {
        private CGyroscopGameCtrl m_GyroGameCtrl;
        
        /// <summary>
        /// Not a Unity message; needs SetGyroCtrl first.
        /// </summary>
        public void GameUpdate()
        {
            if (m_GyroGameCtrl.IsDriving)
            {
                transform.Rotate(Vector3.right, Time.deltaTime * 360);
            }
        }

        public void SetGyroCtrl(CGyroscopGameCtrl gyCtrl)
        {
            m_GyroGameCtrl = gyCtrl;
        }
    }
}
