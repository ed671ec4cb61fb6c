using UnityEngine;

namespace LanviVia
{
	/// <summary>
	/// Owns one CStonePool per stone prefab, indexed by eSTONE, for the plain and the super stones;
	/// the pools are made on the first request. Stones handed out are placed under the factory,
	/// which sits on the board.
	/// </summary>
	public class CStoneFactory : MonoBehaviour
	{
		public GameObject[] m_StonePrefabs;
		public GameObject[] m_SuperStonePrefabs;

		private CStonePool[] m_StonePools;
		private CStonePool[] m_SuperStonePools;

		private void CreatePools()
		{
			if (m_StonePools == null)
			{
				m_StonePools = CreatePools(m_StonePrefabs);
				m_SuperStonePools = CreatePools(m_SuperStonePrefabs);
			}
		}

		private static CStonePool[] CreatePools(GameObject[] prefabs)
		{
			CStonePool[] pools = new CStonePool[prefabs.Length];
			for (int i = 0; i < prefabs.Length; i++)
			{
				pools[i] = new CStonePool(prefabs[i]);
			}
			return pools;
		}

		/// <summary>
		/// A plain stone of a random type.
		/// </summary>
		public CStone GetStone()
		{
			CreatePools();
			return TakeStone(m_StonePools[Random.Range(0, m_StonePools.Length)]);
		}

		public CStone GetSuperStone(eSTONE type)
		{
			CreatePools();
			return TakeStone(m_SuperStonePools[(int)type]);
		}

		private CStone TakeStone(CStonePool pool)
		{
			GameObject go = pool.getStone();
			go.transform.parent = transform;
			return go.GetComponent<CStone>();
		}
	}
}
