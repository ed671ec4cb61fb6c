/*
 * Keeps a registry of scene triggers and picks which one a screen touch hits. Triggers are added
 * without duplicates and removed by reference, and each manager update asks every registered
 * trigger to draw its collision. GetCurrentTrigger casts a ray from the active camera through the
 * touch point and returns the hit trigger nearest in z. It returns null when no camera is set, the
 * manager is disabled, or CGuiHUDAppirator reports itself visible.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LanviVia {
    public class CTriggerManager : CDralaviaManagerBase {
        private static CTriggerManager sm_instance;

        private List<CSceneTrigger> m_pTriggerObjects = new List<CSceneTrigger>();

        private Camera m_ActiveCamera;
        /// <summary>
        /// Starts false, so GetCurrentTrigger returns null until Enabled is set.
        /// </summary>
        private bool m_bEnabled;

        public void SetActiveCamera(Camera cam)
        {
            m_ActiveCamera = cam;
        }

        public int GetUsedTriggers
        {
            get { return m_pTriggerObjects.Count; }
        }


        public bool Enabled
        {
            get
            {
                return m_bEnabled;
            }
            set
            {
                m_bEnabled = value;
            }
        }

        public List<CSceneTrigger> TriggerList
        {
            get { return m_pTriggerObjects; }
        }

        public static CTriggerManager Instance {
            get {
                // The instance is fetched from the master manager once and then cached. The cast
                // to object compares the reference directly rather than through any overloaded
                // equality.
                if((object)sm_instance == null) sm_instance = CDralaviaMasterManager.Instance.Get<CTriggerManager>();
                return sm_instance;
            }
        }

        public CTriggerManager() : base()
        {
            ClearAllTriggerObjects();
        }

        protected override void OnAddManager() {
            base.OnAddManager();
        }

        protected override void OnRemoveManager() {
            base.OnRemoveManager();
        }

        protected override void OnUpdateManager(float aTimeElapsed) {
            for (int i = 0; i < m_pTriggerObjects.Count; i++ )
            {
                if (m_pTriggerObjects[i] != null)
                {
                    m_pTriggerObjects[i].RenderCollision();
                }
            }

            base.OnUpdateManager(aTimeElapsed);
        }

        public void ClearAllTriggerObjects()
        {
            m_pTriggerObjects.Clear();
        }

        public void AddTrigger(CSceneTrigger _trig)
        {
            if (_trig == null)
            {
                return;
            }

            // Adding a trigger that is already registered does nothing, so no trigger is listed or
            // updated twice.
            if (m_pTriggerObjects.Contains(_trig))
            {
                return;
            }

            m_pTriggerObjects.Add(_trig);
        }

        public void RemoveTrigger(CSceneTrigger _trig)
        {
            if (_trig == null)
            {
                return;
            }

            m_pTriggerObjects.Remove(_trig);
        }

        public CSceneTrigger GetCurrentTrigger(Vector3 vTouchPos)
        {
            if (m_ActiveCamera == null || !Enabled || CGuiHUDAppirator.AppiratorVisible)
            {
                return null;
            }

            Ray pRay = m_ActiveCamera.ScreenPointToRay(vTouchPos);

            CSceneTrigger pResultTrigger = null;
            for (int i = 0; i < m_pTriggerObjects.Count; i++)
            {
                if (m_pTriggerObjects[i] != null && m_pTriggerObjects[i].CheckHit(ref pRay))
                {
                    if (pResultTrigger == null)
                    {
                        pResultTrigger = m_pTriggerObjects[i];
                    }
                    else
                    {
                        // Among several hits the trigger with the smallest z wins: if triggers at
                        // z 5 and z 2 are both hit, the one at 2 is returned. On equal z the
                        // trigger registered first stays.
                        if (m_pTriggerObjects[i].GameObject.transform.position.z < pResultTrigger.GameObject.transform.position.z)
                        {
                            pResultTrigger = m_pTriggerObjects[i];
                        }
                    }
                }
            }

            return pResultTrigger;
        }

    }

}
