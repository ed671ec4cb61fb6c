/*
 * Forwards Unity's application pause event to the assigned minigame HUD, ignoring the pause flag.
 */
using UnityEngine;

namespace LanviVia
{
    public class CApplicationPauseListener : MonoBehaviour
    {
        public CGuiHudMinigameBase m_callback;
        void OnApplicationPause(bool pauseStatus) 
        {
            if(m_callback != null)
            {
                m_callback.ApplicationPause();
            }
        }
    }
}
