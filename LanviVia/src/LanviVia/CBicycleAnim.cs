using UnityEngine;

namespace LanviVia {
//
// CBicycleAnim script use the same visual logic as CLoopAnim but provide funcionality to sinc
//  4-th animation tracks at exact time (adjust animation clip length)
//

[AddComponentMenu("Minigames/Gyroscope/BicycleAnim")]
public class CBicycleAnim : CLoopAnim
{
	// to animate wheels
	public Animation m_Anim2;
	public Animation	m_Anim3;
	public Animation 	m_Anim4;
	public ParticleSystem m_WaterLoop;
	
	public override void Start( )
	{
		base.Start();
	}
	
	public override void DoStart()
	{
		base.DoStart();
		
		if (m_Anim2 != null)
		{
            m_Anim2.Stop();
        }

        if (m_Anim3 != null)
		{
            m_Anim3.Stop();
        }

        if (m_Anim4 != null)
		{
            m_Anim4.Stop();
        }

		if (m_WaterLoop != null)
		{
			ParticleSystem.EmissionModule emission = m_WaterLoop.emission;
			// The emission module is a view onto the system, so setting enabled on this local copy
			// changes the particle system.
			emission.enabled = false;
		}
		
        if (m_AnimationName != null)
		{
            if (m_Anim2 != null)
			{
                // Each extra Animation must have a clip named m_AnimationName, or the indexer
                // throws.
                m_Anim2[m_AnimationName].wrapMode = WrapMode.Loop;
            }

            if (m_Anim3 != null)
			{
                m_Anim3[m_AnimationName].wrapMode = WrapMode.Loop;
            }

            if (m_Anim4 != null)
			{
                m_Anim4[m_AnimationName].wrapMode = WrapMode.Loop;
            }
        }
	}
	
	// re-write of LoopAnim:Play
	// override with ability to launch sinc animation at same time
	public override bool Play( )
	{
		// launch animation at same time for all tracks
        if (m_Anim2 != null)
		{
            // Plays each extra track's default clip, not m_AnimationName, just before the main
            // clip starts.
            m_Anim2.Play();
        }

        if (m_Anim3 != null)
		{
            m_Anim3.Play();
        }

        if (m_Anim4 != null)
		{
            m_Anim4.Play();
        }

		if (m_WaterLoop != null)
		{
			ParticleSystem.EmissionModule emission = m_WaterLoop.emission;
			emission.enabled = true;
		}

		// The extra tracks and water still start when the base returns false.
		return base.Play();
	}
	
	public override void Stop()
	{
        if (m_Anim2 != null)
		{
            m_Anim2.Stop();
        }

        if(m_Anim3 != null)
		{
            m_Anim3.Stop();
        }

        if (m_Anim4 != null)
		{
            m_Anim4.Stop();
        }

		if (m_WaterLoop != null)
		{
			ParticleSystem.EmissionModule emission = m_WaterLoop.emission;
			emission.enabled = false;
		}
		// Stops the extra tracks first and then the main one, so they end on the same frame.
		base.Stop();
	}
}
}
