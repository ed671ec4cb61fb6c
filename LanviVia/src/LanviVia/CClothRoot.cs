/*
 * Runs three rows of clothing items for two click minigames. In DRUM mode each item's parent spins
 * about z until it finishes a turn; in the other mode items fly across the screen on a parabola.
 * Items move between two inactive pools (clean and dirty, sorted by their positiv flag) and three
 * active row lists: StartCloth pulls from a pool into a row, and RemoveClothFromList puts an item
 * back. The owner calls OnUpdate each frame; Reset clears the rows and restores the base speeds,
 * Accellerate raises the speeds one step, and RemoveCloth takes out a single item.
 */
using System.Collections.Generic;
using UnityEngine;
using MelveLio;

namespace LanviVia
{
    public class CClothRoot : MonoBehaviour
    {
        
        private List<CCloth> inactiveDirtyClothes;
        private List<CCloth> inactiveCleanClothes;
        /// <summary>
        /// Rows 0 to 2. Each inner list's construction capacity is that row's item limit, which
        /// OnUpdate compares against Count before spawning.
        /// </summary>
        private List<List<CCloth>> activeClothes;
        /// <summary>
        /// yPosDrum is the local y each DRUM row starts at. yPosBall is the half-range of the
        /// random launch height per row, e.g. row 1 launches between -3.5 and 3.5.
        /// </summary>
        private float[] yPosDrum = new float[] { 360, 510, 650 }, yPosBall = new float[] { 4f, 3.5f, 3f };
        private Vector3[] scales = new Vector3[3];

        /// <summary>
        /// Per-row spin rates in degrees per second, passed to Transform.Rotate each frame; only z
        /// is ever changed.
        /// </summary>
        private Vector3[] startRotation = new Vector3[] { new Vector3(0, 0, 50), new Vector3(0, 0, 63), new Vector3(0, 0, 76) };
        private Vector3[] currentRotation = new Vector3[] { new Vector3(), new Vector3(), new Vector3() };
        private Vector3[] maxRotation = new Vector3[] { new Vector3(0, 0, 80), new Vector3(0, 0, 90), new Vector3(0, 0, 100) };
        /// <summary>
        /// Amount one Accellerate call adds per row: a tenth of the gap to maxRotation, so ten
        /// calls reach the cap.
        /// </summary>
        private Vector3[] accelleration = new Vector3[3];
        private float[] diffTimes;
        /// <summary>
        /// Countdown per row to the next spawn, e.g. DRUM row 2 first launches after 1 to 2
        /// seconds.
        /// </summary>
        private float[] currentDiffTimes = new float[3];

        /// <summary>
        /// Base delay and ± variance before a clean item launches; ResetShirtTime draws the current
        /// value and OnUpdate counts it down.
        /// </summary>
        private float m_fTimeBetweenCleanCloth;
        private float m_fTimeVarianceCleanCloth;
        private float m_fTimeCurrentCleanCloth;

        /// <summary>
        /// Scratch buffer: items to drop are collected here and removed after each loop, since
        /// removing from a List during its foreach throws InvalidOperationException.
        /// </summary>
        private List<CCloth> removeClothes = new List<CCloth>();


        /// <summary>
        /// Horizontal speeds for non-DRUM mode in units per second, with the same tenth-of-gap
        /// step, e.g. row 0 goes from 5 to 8 in steps of 0.3.
        /// </summary>
        private float[] currentSpeed = new float[3];
        private float[] startSpeed = new float[] { 5f, 6f, 7 };
        private float[] maxSpeed = new float[] { 8f, 9f, 10 };
        private float[] accellSpeed = new float[3];

        /// <summary>
        /// Launch anchors; they are looked up only in BALL mode and stay null otherwise.
        /// </summary>
        private Transform leftPosition;
        private Transform rightPosition;

        [SerializeField]
        private float rotationSpeed = 360f;

        public CHudMinigame_Click.Minigame minigame;

        public void Awake()
        {
            inactiveDirtyClothes = new List<CCloth>();
            inactiveCleanClothes = new List<CCloth>();
            CCloth[] clothes = FindObjectsOfType<CCloth>();
            foreach (CCloth c in clothes)
            {
                (c.positiv ? inactiveCleanClothes : inactiveDirtyClothes).Add(c);
            }
            // Capacity becomes the full pool size. OnUpdate uses Count == Capacity to mean "no
            // clean item is out".
            inactiveCleanClothes.Capacity = inactiveCleanClothes.Count;

            activeClothes = new List<List<CCloth>>();
            // Row capacities are 8, 5 and 3 items in DRUM mode, and 5, 4 and 3 otherwise.
            activeClothes.Add(new List<CCloth>(minigame == CHudMinigame_Click.Minigame.DRUM ? 8 : 5));
            activeClothes.Add(new List<CCloth>(minigame == CHudMinigame_Click.Minigame.DRUM ? 5 : 4));
            activeClothes.Add(new List<CCloth>(minigame == CHudMinigame_Click.Minigame.DRUM ? 3 : 3));

            diffTimes = minigame == CHudMinigame_Click.Minigame.DRUM
                ? new float[] { 1.5f, 1.6f, 2f }
                : new float[] { 1.6f, 1.4285715f, 1.4814814f };
            // Rows 0 and 1 are drawn smaller; row 2 keeps full size.
            scales[0] = minigame == CHudMinigame_Click.Minigame.DRUM ? new Vector3(.5f, .5f, .5f) : new Vector3(.75f, .75f, .75f);
            scales[1] = minigame == CHudMinigame_Click.Minigame.DRUM ? new Vector3(.75f, .75f, .75f) : new Vector3(.875f, .875f, .875f);
            scales[2] = Vector3.one;

            for (int i = 0; i < 3; i++)
            {
                currentDiffTimes[i] = Random.Range(diffTimes[i] / 2, diffTimes[i]);
            }

            if (minigame == CHudMinigame_Click.Minigame.DRUM)
            {
                for (int i = 0; i < 3; i++)
                {
                    // E.g. row 0: (80 - 50) / 10 adds 3 degrees per second per Accellerate call.
                    accelleration[i] = (maxRotation[i] - startRotation[i]) / 10;
                }
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    accellSpeed[i] = (maxSpeed[i] - startSpeed[i]) / 10;
                }
            }

            if (minigame == CHudMinigame_Click.Minigame.BALL)
            {
                // StartCloth reads both anchors in non-DRUM mode, so these named objects must
                // exist.
                leftPosition = GameObject.Find("mg07/leftPosition").transform;
                rightPosition = GameObject.Find("mg07/rightPosition").transform;
            }

            m_fTimeBetweenCleanCloth = minigame == CHudMinigame_Click.Minigame.DRUM ? 10 : 5;
            m_fTimeVarianceCleanCloth = minigame == CHudMinigame_Click.Minigame.DRUM ? 5 : 3;
        }

        private void ResetShirtTime()
        {
            // Drawn within ±variance: DRUM gives 5 to 15 seconds and BALL 2 to 8, so the result
            // stays positive.
            m_fTimeCurrentCleanCloth = m_fTimeBetweenCleanCloth + Random.Range(-m_fTimeVarianceCleanCloth, m_fTimeVarianceCleanCloth);
            CDralaviaDebug.Log(m_fTimeCurrentCleanCloth);
        }

        /// <summary>
        /// With help active, every row starts at two thirds of its base rate, e.g. DRUM row 0 spins
        /// at 33.3 instead of 50. This also stretches spawn intervals by 1.5 in OnUpdate. Any gain
        /// from Accellerate is discarded.
        /// </summary>
        public void Reset(bool helpActive)
        {
            for (int i = 0; i < 3; i++)
            {
                if (helpActive)
                {
                    // Set changes the array element in place; on a copied Vector3 local the field
                    // would stay unchanged.
                    currentRotation[i].Set(startRotation[i].x / 1.5f, startRotation[i].y / 1.5f, startRotation[i].z / 1.5f);
                    currentSpeed[i] = startSpeed[i] / 1.5f;
                }
                else
                {
                    currentRotation[i].Set(startRotation[i].x, startRotation[i].y, startRotation[i].z);
                    currentSpeed[i] = startSpeed[i];
                }
            }
            ResetShirtTime();

            foreach (List<CCloth> clothList in activeClothes)
            {
                foreach (CCloth c in clothList)
                {
                    // Copied first because RemoveClothFromList removes from clothList, which is
                    // being iterated.
                    removeClothes.Add(c);
                }

                foreach (CCloth c in removeClothes)
                {
                    RemoveClothFromList(c, clothList);

                    if(minigame == CHudMinigame_Click.Minigame.BALL)
                    {
                        // BALL items are parked at the left anchor, or at the origin if there is
                        // none; DRUM items have their parent's spin zeroed.
                        c.transform.position = leftPosition == null ? Vector3.zero : leftPosition.position;
                    }
                    else
                    {
                       c.transform.parent.localEulerAngles = Vector3.zero;
                    }
                }
                removeClothes.Clear();
            }
        }

        public void OnUpdate()
        {
            if (inactiveCleanClothes.Count == inactiveCleanClothes.Capacity)
            {
                // The clean timer runs only while every clean item is in its pool. Launching one
                // redraws a positive delay, so at most one clean item is out at a time.
                m_fTimeCurrentCleanCloth -= Time.deltaTime;
            }

            for (int position = 0; position < 3; position++)
            {
                List<CCloth> lt = activeClothes[position];

                currentDiffTimes[position] -= Time.deltaTime;
                // A full row keeps its countdown negative and spawns on the first frame it has
                // room.
                if (currentDiffTimes[position] < 0 && lt.Capacity > lt.Count)
                {
                    StartCloth(position);
                    float newDiffTime;
                    if(minigame == CHudMinigame_Click.Minigame.DRUM)
                    {
                        // Faster rows spawn more often, because the base interval is divided by
                        // current over start rate. E.g. DRUM row 0 at 65 gives 1.5 / 1.3 ≈ 1.15 s,
                        // and the next delay is drawn from [0.77, 1.15].
                        newDiffTime = diffTimes[position] / (currentRotation[position].z / startRotation[position].z);
                    }
                    else
                    {
                        newDiffTime = diffTimes[position] / (currentSpeed[position] / startSpeed[position]);
                    }
                    currentDiffTimes[position] = Random.Range(newDiffTime * 2f / 3, newDiffTime);
                }

                if(minigame == CHudMinigame_Click.Minigame.DRUM)
                {
                    foreach (CCloth c in lt)
                    {
                        Transform parent = c.transform.parent;
                        float zAngle = parent.localEulerAngles.z;
                        parent.Rotate(currentRotation[position] * Time.deltaTime);
                        // localEulerAngles.z is reported in [0, 360), so a drop from one frame to
                        // the next means the parent wrapped past a full turn and the item is
                        // finished.
                        if (zAngle > parent.localEulerAngles.z)
                        {
                            parent.localEulerAngles = Vector3.zero;
                            removeClothes.Add(c);
                        }
                    }
                }
                else
                {
                    foreach (CCloth c in lt)
                    {
                        Vector3 pos = c.transform.position;
                        // Moves at the row speed in the direction from start to end; the end point
                        // is the start mirrored in x.
                        pos.x += Mathf.Sign(c.m_vEndPoint.x - c.m_vStartPoint.x) * currentSpeed[position] * Time.deltaTime;
                        c.transform.position = pos;
                        // Past |x| = 21 the item is retired and skips the height and spin update.
                        if(Mathf.Abs(pos.x) > 21f)
                        {
                            removeClothes.Add(c);
                        }
                        else
                        {
                            // Height follows the parabola above the launch height, e.g. x = 10
                            // adds 1 and x = 0 adds 2.
                            pos.y = c.m_vStartPoint.y + GetYParable(c.transform.position.x);
                            c.transform.position = pos;

                            // The world forward or back axis is converted to local space so the
                            // spin is about world z, with opposite directions for items launched
                            // from the right and from the left.
                            c.transform.Rotate(c.transform.InverseTransformDirection(c.m_vStartPoint.x > 0 ? Vector3.forward : Vector3.back), rotationSpeed * Time.deltaTime);
                        }
                    }
                }
                

                foreach (CCloth c in removeClothes)
                {
                    RemoveClothFromList(c, lt);
                }
                removeClothes.Clear();
            }
        }

        /// <summary>
        /// Takes the item out of whichever row holds it, returns it to its pool and resets its
        /// pose; an item in no row is only reset.
        /// </summary>
        public void RemoveCloth(CCloth cloth)
        {
            foreach (List<CCloth> clothes in activeClothes)
            {
                if (clothes.IndexOf(cloth) >= 0)
                {
                    RemoveClothFromList(cloth, clothes);
                }
            }

            if (minigame == CHudMinigame_Click.Minigame.DRUM)
            {
                cloth.transform.parent.localEulerAngles = Vector3.zero;
            }
            else
            {
                cloth.transform.localPosition = cloth.m_vStartPoint;
            }
        }

        /// <summary>
        /// The target pool is chosen by positiv, the same way Awake sorts items.
        /// </summary>
        private void RemoveClothFromList(CCloth cloth, List<CCloth> lt)
        {
            lt.Remove(cloth);
            (cloth.positiv ? inactiveCleanClothes : inactiveDirtyClothes).Add(cloth);
        }

        /// <summary>
        /// Raises every row by one step, clamped at the row maximum.
        /// </summary>
        public void Accellerate()
        {
            if (minigame == CHudMinigame_Click.Minigame.DRUM)
            {
                for (int i = 0; i < 3; i++)
                {
                    currentRotation[i].z = Mathf.Min(maxRotation[i].z, currentRotation[i].z + accelleration[i].z);
                }
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    currentSpeed[i] = Mathf.Min(maxSpeed[i], currentSpeed[i] + accellSpeed[i]);
                }
            }
        }

        /// <summary>
        /// Takes an item from a pool, sizes it for row i, places it at the row's start and adds it
        /// to the row.
        /// </summary>
        private void StartCloth(int i)
        {
            CCloth c = GetRandomInactiveCloth();
            c.SetScale(scales[i]);
            if (minigame == CHudMinigame_Click.Minigame.DRUM)
            {
                Vector3 pos = c.transform.localPosition;
                pos.y = yPosDrum[i];
                c.transform.localPosition = pos;
            }
            else
            {
                Vector3 pos = c.transform.position;
                pos.y = Random.Range(-yPosBall[i], yPosBall[i]);
                // Each row sits one unit deeper than the left anchor, e.g. row 2 is at
                // leftPosition.z + 2.
                pos.z = i + leftPosition.position.z;
                // The side is a coin flip. Mirroring x gives the end point, so each item crosses
                // from one side to the other.
                pos.x = Random.value >= .5f ? leftPosition.position.x : rightPosition.position.x;
                c.transform.position = pos;
                c.m_vStartPoint = pos;
                pos.x = pos.x * -1f;
                c.m_vEndPoint = pos;
                // Orientation is reset before OnUpdate starts spinning the item.
                c.transform.eulerAngles = new Vector3(0, 90, 0);
            }
            
            activeClothes[i].Add(c);
        }

        /// <summary>
        /// Parabola with its peak of 2 at x = 0: x = ±20 gives -(2)^2 + 2 = -2.
        /// </summary>
        private float GetYParable(float x)
        {
            return -(x / 20f * 2) * (x / 20f * 2) + 2f;
        }

        /// <summary>
        /// Once the clean timer has run out, the item comes from the clean pool and the timer is
        /// redrawn; otherwise it comes from the dirty pool. The chosen pool must not be empty,
        /// because indexing an empty list throws.
        /// </summary>
        private CCloth GetRandomInactiveCloth()
        {
            List<CCloth> lt;
            bool slotTypeCleanCloth = false;
            if (m_fTimeCurrentCleanCloth < 0)
            {
                lt = inactiveCleanClothes;
                ResetShirtTime();
                slotTypeCleanCloth = true;
                CDralaviaDebug.Log("Launch clean " + Time.time);
            }
            else
            {
                lt = inactiveDirtyClothes;
            }
            // Integer Random.Range excludes its upper bound, so each index from 0 to Count - 1 is
            // equally likely.
            int index = Random.Range(0, lt.Count);
            CCloth c = lt[index];
            lt.RemoveAt(index);

            if(slotTypeCleanCloth)
            {
                CDralaviaDebug.Log(c);
            }

            return c;


        }
    }

}
