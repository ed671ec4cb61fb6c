using UnityEngine;

namespace LanviVia
{
    /// <summary>
    /// Spins continuously at rotateSpeed degrees per second on each axis.
    /// </summary>
    class CHelpSignal : MonoBehaviour
    {
        public Vector3 rotateSpeed = new Vector3();
        // Update is called once per frame
        void Update()
        {
            transform.Rotate(rotateSpeed * Time.deltaTime);
        }
    }

}
