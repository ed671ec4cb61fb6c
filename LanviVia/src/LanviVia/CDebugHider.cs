/*
 * Activates the listed GUI elements and game objects, together with their children, when the
 * component wakes and again whenever DoOnRelease is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanviVia
{
    /// <summary>
    /// Simple Script, that activates the listed gui elements and game objects.
    /// </summary>
    [AddComponentMenu("Scripts/LanviVia/DebugHider")]
    public class CDebugHider : MonoBehaviour
    {
        private static bool m_bIsRelease = true;
        public List<CGuiElement> m_GuiElementList = new List<CGuiElement>();
        public List<GameObject> m_GameObjectList = new List<GameObject>();

        private void Awake()
        {
            Do(true);
        }
        /// <summary>
        /// Null lists and null entries are skipped.
        /// </summary>
        private void Do(bool bActive)
        {
            // handle gui element list
            if (m_GuiElementList != null)
            {
                foreach (CGuiElement go in m_GuiElementList)
                {
                    if (go != null)
                    {
                        // Enabled and RenderActive get the same value before the object and its
                        // children are activated.
                        go.Enabled = (go.RenderActive = bActive);
                        go.gameObject.SetActiveRecursively(bActive);
                    }
                }
            }

            // handle gameobject list
            if (m_GameObjectList != null)
            {
                foreach (GameObject go in m_GameObjectList)
                {
                    if (go != null)
                    {
                        go.SetActiveRecursively(bActive);
                    }
                }
            }
        }

        public void DoOnRelease()
        {
            Do(true);
        }
    }
}
