using UnityEngine;
using System.Collections.Generic;
using System;

namespace LanviVia
{
    // Filler object pool (to save memory and save creating many clone objects in minigame)
    public class CFillerPool
    {
        /// <summary>
        /// Freed fillers are parked at this local position under the inactive parent.
        /// </summary>
        private Vector3 m_vResetPosition = new Vector3(0f, -100f, -78f);

        private List<GameObject> activeFiller;
        private List<GameObject> inactiveFiller;

        public List<GameObject> m_goFillersPrefab;
        public GameObject m_goInactiveParent;

        /// <summary>
        /// Every CFiller in the scene at construction becomes a template: its parent object is
        /// taken and deactivated. Ten clones are pre-created, so at least one CFiller must exist,
        /// or Range(0,0) gives index 0 of an empty list and throws.
        /// </summary>
        public CFillerPool()
        {
            CFiller[] fillersArr = UnityEngine.Object.FindObjectsOfType<CFiller>();
            m_goFillersPrefab = new List<GameObject>(fillersArr.Length);

            GameObject filler;
            foreach (CFiller fillerElem in fillersArr)
            {
                filler = fillerElem.transform.parent.gameObject; // gets the prefab-element itself (its parent) (not just the filler object)
                m_goFillersPrefab.Add(filler);
                filler.SetActive(false);
            }
            
            activeFiller = new List<GameObject>();
            inactiveFiller = new List<GameObject>();
            for (int i = 0; i < 10; ++i)
            {
                GenerateFiller();
            }
        }

        public GameObject getFiller()
        {
            if (inactiveFiller.Count == 0)
            {
                GenerateFiller();
            }

            // With ints, the upper bound of Random.Range is exclusive, so every inactive filler can
            // be picked.
            GameObject filler = inactiveFiller[UnityEngine.Random.Range(0, inactiveFiller.Count)];
            // Removal is by instance id, so duplicate entries of the same object, which FreeAll
            // can add, are all removed.
            inactiveFiller.RemoveAll(go => go.GetInstanceID() == filler.GetInstanceID());

            filler.SetActive(true);
            activeFiller.Add(filler);

            return filler;
        }

        private void GenerateFiller()
        {
            GameObject newFiller = (GameObject)GameObject.Instantiate(m_goFillersPrefab[UnityEngine.Random.Range(0, m_goFillersPrefab.Count)]);
            // The clone of a deactivated template is inactive, so inactive children are searched too.
            newFiller.GetComponentsInChildren<CFiller>(true)[0].Pool = this;
            inactiveFiller.Add(newFiller);
        }

        /// <summary>
        /// Free does not deactivate the object; it is only moved and reparented. m_goInactiveParent
        /// has to be set before the first Free or FreeAll.
        /// </summary>
        public void Free(GameObject go)
        {
            activeFiller.Remove(go);
            go.transform.localPosition = m_vResetPosition;
            go.transform.parent = m_goInactiveParent.transform;
            inactiveFiller.Add(go);
        }

        /// <summary>
        /// Every filler, including ones already inactive, is moved and reparented. Objects freed
        /// here are not deactivated either.
        /// </summary>
        public void FreeAll()
        {
            inactiveFiller.AddRange(activeFiller);
            activeFiller.Clear();
            inactiveFiller.ForEach(delegate(GameObject go)
            {
                go.transform.localPosition = m_vResetPosition;
                go.transform.parent = m_goInactiveParent.transform;
            });
        }
    }
}
