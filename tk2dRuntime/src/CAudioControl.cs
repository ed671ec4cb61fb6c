/*
 * Forwards play and stop requests for a named clip on a component to the shared CAudioManager
 * instance, doing nothing when no manager exists. The loop and once variants only choose the
 * PlayType passed on.
 */
using UnityEngine;

[AddComponentMenu("DRALAVIAEffects/AudioControl")]
public class CAudioControl : MonoBehaviour
{
	public virtual void PlayAudioLoop(string _audioname)
	{
		this.PlayAudio(_audioname, PlayType.Loop);
	}

	public virtual void PlayAudioOnce(string _audioname)
	{
		this.PlayAudio(_audioname, PlayType.Once);
	}

	public virtual void PlayAudio(string _audioname, PlayType _playType)
	{
		if (CAudioManager.Instance != null)
		{
			CAudioManager.Instance.Play(_audioname, _playType);
		}
	}

	public virtual void StopAudio(string _audioname, PlayType _playType)
	{
		if (CAudioManager.Instance != null)
		{
			CAudioManager.Instance.Stop(_audioname);
		}
	}
}
