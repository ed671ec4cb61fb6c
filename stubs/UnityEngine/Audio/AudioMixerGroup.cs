// Stand-in for the Unity engine: the audio mixer group an AudioSource plays into (plain).
namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
}
