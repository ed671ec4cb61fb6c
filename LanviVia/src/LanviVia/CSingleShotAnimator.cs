/*
 * Wraps an Animator that is frozen from Awake on. Play restarts layer 0 from normalized time 0 at
 * normal speed, and IsAnimPlaying reports when that run has ended.
 */
using UnityEngine;


namespace LanviVia
{
	[AddComponentMenu("Minigames/Basic/SingleShotAnimator")]
	public class CSingleShotAnimator : MonoBehaviour 
	{

		[SerializeField] 
		public Animator m_Animator;
		
		// Use this for initialization
		public void Awake () 
		{
			Stop();
		}
		
		public bool IsAnimPlaying()
		{
			if ( m_Animator == null ) {
				return false;
			}
			
			// Past normalized time 1 with no transition running, the run counts as over.
			if ( m_Animator.GetCurrentAnimatorStateInfo( 0 ).normalizedTime > 1.0f && m_Animator.IsInTransition( 0 ) == false ) {
				return false;
			}
			return true;
		}
		
		public void Play()
		{
			if ( m_Animator == null ) {
				return;
			}
			
			m_Animator.speed = 1;
			m_Animator.Play (0, 0, 0.0f);	
		}
		
		public void Stop()
		{
			if ( m_Animator == null ) {
				return;
			}
			
			m_Animator.speed = 0;			
		}
	}
}
