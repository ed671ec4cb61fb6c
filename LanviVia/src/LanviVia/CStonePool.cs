/*
 * Pools stone instances made from one prefab. getStone takes the first inactive stone,
 * instantiating one when none is left, moves it to the active list and marks its CStone active.
 * Free marks the stone inactive, moves it to (-1000, -1000) and returns it to the inactive list.
 * New instances get a reference to this pool and the prefab's layer.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LanviVia {
	public class CStonePool{
		
		private GameObject m_goPrefab;
		private List<GameObject> m_activeObjects;
		private List<GameObject> m_inactiveObjects;
		
		public CStonePool(GameObject prefab){
			m_goPrefab = prefab;
			m_activeObjects = new List<GameObject>(20);
			m_inactiveObjects = new List<GameObject>(20);
		}
		
		public GameObject getStone(){
			if(m_inactiveObjects.Count == 0){
				GenerateNewStone();
			}
			GameObject stone = m_inactiveObjects[0];
			// Removes every inactive entry with the same instance id as the chosen stone.
			m_inactiveObjects.RemoveAll(delegate (GameObject go) 
			                             { return go.GetInstanceID() == stone.GetInstanceID(); } );
			m_activeObjects.Add(stone);
			stone.GetComponent<CStone>().m_bActive = true;

			return stone;
		}

		public void GenerateNewStone(){
			GameObject go = MonoBehaviour.Instantiate(m_goPrefab) as GameObject;
			go.GetComponentInChildren<CStone>().pool = this;
			m_inactiveObjects.Add(go);
			go.layer = m_goPrefab.layer;
		}
		
		public void Free(CStone stone){
			stone.m_bActive = false;
			stone.transform.localPosition = new Vector3(-1000, -1000);
			GameObject go = stone.gameObject;
			m_activeObjects.Remove(go);
			m_inactiveObjects.Add(go);
		}
	}
}
