using UnityEngine;

namespace LanviVia {
//
// CSingleShotAnim script play the specified animation one turn, then stop action and reset animation frame.
//    
// Unity 3.5.4-4 replaced the function Animation.CrossFade with C# property Animation.wrapMode
//  for achieving required "single-shot" logic of animation. This version have all required 
//  logic to successfully replace prior CSingleShotAnim class with out logic break.
//

[AddComponentMenu("Minigames/Basic/SingleShotAnim")]
public class CSingleShotAnim : MonoBehaviour
{
	// Set in Inspector
	[SerializeField] public Animation m_Anim;				// for Unity 3.5.4. 
    [SerializeField] public string	  m_AnimationName = "";	// for Unity 3.5.4.
	
	public void ResetFrame()
	{
		// GetChild throws when there are no children; it does not return null.
		Transform child = gameObject.transform.GetChild(0);
		if (child != null)
		{
			// Puts the first child back at its original local pose after a one-shot run.
			child.gameObject.transform.localPosition = new Vector3(0,0,0);
			child.gameObject.transform.localRotation = Quaternion.Euler(0,0,0);
		}
	}
	
	//
	// Initialization on start phase
	//
	public void Start()
	{
        if (m_Anim != null)
		{
            m_Anim.Stop();
        }

        if (m_Anim != null && m_AnimationName != null)
		{
            // Once makes the clip stop by itself at its end; throws if the clip name is unknown.
            m_Anim[m_AnimationName].wrapMode = WrapMode.Once;
        }
	}
	
	public bool IsAnimPlaying()
	{
        if ( m_Anim == null || ( m_AnimationName == null ) )
		{
			return false;
		}

        return m_Anim.IsPlaying(m_AnimationName);
	}
	
	//
	// for align with CLoopAnim's interface.
	// guarantee that it can be used as animation script in minigame structure
	//
	public bool Play()
	{
        if ( ( m_Anim == null ) || ( m_AnimationName == null ) )
		{
			return false;
		}

        // StopAll stops any other clip on the Animation, so only this clip plays.
        return m_Anim.Play( m_AnimationName, PlayMode.StopAll );
	}

    // 
    //  for align with CLoopAnim's interface.
    // guarantee that it can be used as animation script in minigame structure
    //
    public void Stop()
    {
        if (m_Anim == null)
        {
            return;
        }

        m_Anim.Stop();
    }
}
}
