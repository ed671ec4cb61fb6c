/*
 * Reuses figure objects cloned from a template found in the scene instead of creating a new one
 * each time. The constructor clones ten. getPlayer moves one object from the inactive list to the
 * active list, creating another when none is left. Free and FreeAll move objects back, reset their
 * position and place them under m_goInactiveParent.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace LanviVia
{
    public class CPlayerPool
    {
        private List<GameObject> activePlayer;
        private List<GameObject> inactivePlayer;
        private Vector3 m_vResetPosition = new Vector3(0, -100, -70);

        public GameObject m_goPlayerPrefab;
        /// <summary>
        /// Must be assigned before Free or FreeAll, which parent returned objects under it.
        /// </summary>
        public GameObject m_goInactiveParent;

        public CPlayerPool(bool ally)
        {
            // When ally is true, the object carrying CJumpTrigger is the template; otherwise it is
            // the object carrying CDropTrigger.
            if (ally)
                m_goPlayerPrefab = UnityEngine.Object.FindObjectOfType<CJumpTrigger>().gameObject;
            else
                m_goPlayerPrefab = UnityEngine.Object.FindObjectOfType<CDropTrigger>().gameObject;

            activePlayer = new List<GameObject>();
            inactivePlayer = new List<GameObject>();

            for (int i = 0; i < 10; i++)
                this.GeneratePlayer();
        }

        public GameObject getPlayer()
        {
            if (inactivePlayer.Count == 0)
                this.GeneratePlayer();

            // The first inactive object is handed out. RemoveAll drops every list entry with its
            // instance id, so repeated entries of it leave the list as well.
            GameObject returnPlayer = inactivePlayer[0];
            inactivePlayer.RemoveAll(go => go.GetInstanceID() == returnPlayer.GetInstanceID());
            // The material is picked again each time the object is reused.
            returnPlayer.GetComponentInChildren<CPlayer>().RandomMaterial();
            activePlayer.Add(returnPlayer);

            return returnPlayer;
        }

        private void GeneratePlayer()
        {
            GameObject returnPlayer = UnityEngine.Object.Instantiate(m_goPlayerPrefab) as GameObject;
            returnPlayer.GetComponentInChildren<CPlayer>().Pool = this;
            inactivePlayer.Add(returnPlayer);
        }

        public void Free(GameObject go)
        {
            activePlayer.Remove(go);
            go.transform.localPosition = m_vResetPosition;
            go.transform.parent = this.m_goInactiveParent.transform;
            inactivePlayer.Add(go);
        }

        public void FreeAll()
        {
            inactivePlayer.AddRange(activePlayer);
            activePlayer.Clear();
            inactivePlayer.ForEach(delegate(GameObject go)
            {
                go.transform.localPosition = m_vResetPosition;
                go.transform.parent = this.m_goInactiveParent.transform;
            });
        }
    }
}
