/*
 * Shuffles a set of objects among the positions they start at. Init must run first to record those
 * positions; then each Randomize deals them out without repeats.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LanviVia
{
    [AddComponentMenu("Minigames/MultipleChoice/PosRandomizer")]
    public class CPositionRandomizer : MonoBehaviour
    {
        public bool m_bDoInitialRandom = false;
        public GameObject[] m_Objects = null;
        UnityEngine.Vector3[] m_Positions = null;
        uint m_FirstObjectPosIdx = 0;

        public uint GetFirstObjectPosIdx { get { return m_FirstObjectPosIdx; } }

        public void Init()
        {
            if (m_Objects == null)
                return;

            // Null objects are skipped, so the recorded positions are packed at the front of the
            // array.
            m_Positions = new Vector3[m_Objects.Length];
            int i = 0;
            
            foreach(GameObject obj in m_Objects)
            {
                if (obj != null)
                {
                    m_Positions[i] = obj.transform.position;
                    i++;
                }   
            }

            if (m_bDoInitialRandom)
            {
                Randomize();
            }
        }

        public void Randomize()
        {
            if (m_Objects == null || m_Positions == null)
                return;

            if (m_Objects.Length == 0 || m_Positions.Length == 0)
                return;

            List<Vector3> PosCopy = new List<Vector3>();
            foreach (var pos in m_Positions)
                PosCopy.Add(pos);

            int i;
            int j = 0;
            foreach (GameObject obj in m_Objects)
            {
                if( obj != null)
                {
                    // Picks one of the positions not yet used and removes it, so no two objects
                    // share a spot.
                    i = (int)CRandom.NextUint((uint)PosCopy.Count);
                    CDralaviaDebug.Log("Random: " + i.ToString());
                    // Recorded only when the first array slot holds an object; the index refers to
                    // the shrinking list at that point.
                    if (j == 0)
                        m_FirstObjectPosIdx = (uint)i;
                    obj.transform.position = (Vector3)PosCopy[i];
                    PosCopy.RemoveAt(i);
                }
                j++;
            }
        }
    }
}
