/*
 * Animates and reports a random wind for the paper-toss minigame. RandomizeWind, called on Awake
 * and from outside, picks a strength index and a direction, fades the matching wind sound in and
 * the others out, and stores the wind vector that GetCurrentWind returns. Update cross-fades the
 * animation clip for the current index and turns the object toward the chosen direction.
 */
using UnityEngine;
using LanviVia;

namespace LanviVia
{
	[AddComponentMenu("Minigames/PaperToss/WindEntity")]
	public class CWindEntity : MonoBehaviour
    {
		private Quaternion m_DstRotation = new Quaternion(); 
        private Vector3 m_vWind = new Vector3(0, 0, 0);

        /// <summary>
        /// Selects which "wind" clip Update plays; values at or beyond the clip count wrap to 0.
        /// </summary>
        public int m_iNxtAnimationIdx = 0;
		private int m_iPlyAnimationIdx = int.MinValue;

		/// <summary>
		/// A value of 0 or 1 caps the random strength at that value; other values leave the cap
		/// passed in.
		/// </summary>
		public int m_iOverrideWind = -1;

        public void Awake()
        {
            RandomizeWind();
        }

        public void Update()
        {
			if(GetComponent<Animation>().GetClipCount() == 0)
			{
				return;
			}

			if(m_iNxtAnimationIdx >= GetComponent<Animation>().GetClipCount())
			{
				m_iNxtAnimationIdx = 0;
			}

			// Plays each clip whose name contains "wind" plus the index, for example "wind1" for
			// index 1, and records the index so the cross-fade is not restarted every frame.
			if(m_iPlyAnimationIdx != m_iNxtAnimationIdx)
			{
				int iIdx = 0;
				foreach( AnimationState _pAnimationState in GetComponent<Animation>())
				{
					if(_pAnimationState.name.Contains(string.Format("wind{0:0}",m_iNxtAnimationIdx)))
					{
						GetComponent<Animation>().CrossFade(_pAnimationState.name);
						m_iPlyAnimationIdx = m_iNxtAnimationIdx;
					}

					iIdx ++;
				}
			}
				
			// Eases the rotation toward the target each frame at a rate of four times the frame
			// time.
			transform.rotation = Quaternion.Slerp( transform.rotation, m_DstRotation, Time.deltaTime * 4.0f );
        }

        public void RandomizeWind()
        {
			// 2 == MaxValue
			RandomizeWind( 2 );
        }

		private void FadeWind( string sfx, bool bIn )
		{
			if(sfx == null)
			{
				return;
			}

			if(!bIn)
			{
				if(CAudioManager.Instance.IsPlaying( sfx ))
				{
					CAudioManager.Instance.FadeOutAndDestroyGameObject(sfx, 0.25f);
				}
			}else{

				if(!CAudioManager.Instance.IsPlaying(sfx))
				{
					CAudioManager.Instance.PlayAndFadeIn(sfx, PlayType.Once, 0.25f);
				}else{
					// fade
					CAudioManager.Instance.Fade(sfx, 0.25f, FadeType.IN);
				}
			}
		}

		private void HandleSfx(int id)
		{
			// Switches on m_iNxtAnimationIdx, which RandomizeWind has just set to the same value
			// as id.
			switch(m_iNxtAnimationIdx)
			{
				case 0:
				{
					FadeWind("mg01_9_20_31_wind1", true);
					FadeWind("mg01_9_20_31_wind2", false);
					FadeWind("mg01_9_20_31_wind3", false);
					break;
				}
				case 1:
				{
					FadeWind("mg01_9_20_31_wind1", false);
					FadeWind("mg01_9_20_31_wind2", true);
					FadeWind("mg01_9_20_31_wind3", false);
					break;
				}
				case 2:
				{
					FadeWind("mg01_9_20_31_wind1", false);
					FadeWind("mg01_9_20_31_wind2", false);
					FadeWind("mg01_9_20_31_wind3", true);
					break;
				}
			}
		}
		public void RandomizeWind( uint max )
		{
			if(m_iOverrideWind >= 0 && m_iOverrideWind < 2)
			{
				max = (uint)m_iOverrideWind;
			}

			// max + 1 keeps max itself a possible strength; with the default cap of 2 the strength
			// is 0, 1 or 2.
			m_iNxtAnimationIdx = (int)CRandom.NextUint( max + 1 );

			HandleSfx( m_iNxtAnimationIdx );

			bool bLeft = true;

			if(CRandom.NextUint( 100 ) > 50)
			{
				bLeft = false;
			}

			if(bLeft)
			{
				m_DstRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );
			}
			else
			{
				m_DstRotation = Quaternion.Euler( new Vector3( 0, 180, 0 ) );
			}

            // Strength with a sign for direction: for example strength 2 facing right gives (-2,
            // 0, 0).
            m_vWind = new Vector3((bLeft ? 1 : -1) * (m_iNxtAnimationIdx), 0, 0); 
		}

		public Vector3 GetCurrentWind()
		{
			return m_vWind;
		}
    }
}
