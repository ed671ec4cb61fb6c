using UnityEngine;


namespace LanviVia {
    //
    // CLoopAnim script allow to launch animations in loop. 
    //
    // Unity 3.5.4-4 replaced the function CrossFade with C# property Animation.wrapMode
    // for achieving required behaviour of animation. This version have all required logic to replace prior
    // CLoopAnim class.
    //

    [AddComponentMenu("Minigames/Basic/LoopAnim")]
    public class CLoopAnim : MonoBehaviour
    {
        // Set in Inspector
        [SerializeField]
        public Animation m_Anim; // for Unity 3.5.4.

        [SerializeField]
        public string m_AnimationName;	// name of active animation for Unity 3.5.4.


        public virtual void Start()
        {
            // Runs in a separate virtual method so subclasses can reset state without replacing
            // Start.
            DoStart();
        }

        public virtual void DoStart()
        {
            if (m_Anim != null)
            {
                // Stops anything auto-playing so nothing runs until Play is called.
                m_Anim.Stop();
            }

            if (m_Anim != null && m_AnimationName != null)
            {
                // Loop mode is set here; Play assumes DoStart has already run.
                m_Anim[m_AnimationName].wrapMode = WrapMode.Loop;
            }
        }


        //
        // Play animation in loop
        //
        public virtual bool Play()
        {
            if ((m_Anim == null) || (m_AnimationName == null))
            {
                return false;
            }

            // Unlike CSingleShotAnim, this leaves other clips on the Animation running.
            return m_Anim.Play(m_AnimationName);
        }

        //
        // Stop animation 
        //
        public virtual void Stop()
        {
            if (m_Anim == null)
            {
                return;
            }

            m_Anim.Stop();
        }

        //
        // Is animation in play mode now?
        //
        // @return				Playing: True, otherwise: False
        //
        public bool IsAnimPlaing()
        {
            if ((m_Anim == null) || (m_AnimationName == null))
            {
                return false;
            }

            return m_Anim.IsPlaying(m_AnimationName);
        }
    }
}
