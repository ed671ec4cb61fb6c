/*
 * Forwards sound commands, given as string names, to the CAudioManager singleton, and drops each
 * command silently when no manager instance exists. The crossfade handlers share one remembered
 * sound name, so each new crossfade fades out the previous one. Every fade uses one shared
 * duration. Calling AudioManager_SetFadeDuration changes only the fades started after it.
 */
using UnityEngine;

#region DRALAVIA_Anim_DefaultEvents

[AddComponentMenu("DRALAVIA AnimationEvents/DefaultEvents (Sound)")]
public class CDralaviaAnimationDefaultEvents : MonoBehaviour
{
    /// <summary>
    /// Name of the sound last started by a crossfade handler. Empty means none, so the first
    /// crossfade only fades in. Stop and fade-out calls never clear it.
    /// </summary>
    private string        m_AudioCurrentCrossFade = string.Empty;
    /// <summary>
    /// Passed to every fade-in and fade-out below, and stored only by AudioManager_SetFadeDuration.
    /// </summary>
    private float         m_AudioFadeDuration     = 1.0f;

    #region Event Functions (Sound)

    void AudioManager_PlaySound (string _SoundName)
    {
        if(CAudioManager.Instance != null)
            CAudioManager.Instance.Play (_SoundName);
    }

    void AudioManager_PlaySoundLooped (string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.Play (_SoundName, PlayType.Loop);
    }

    void AudioManager_StopSound (string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.Stop (_SoundName);
    }

    /// <summary>
    /// A repeated name does nothing. For example, with "A" current and an event for "B", A fades
    /// out over the duration while B fades in, and "B" becomes current. A second "B" event is then
    /// ignored.
    /// </summary>
    void AudioManager_PlayAndPrepareSoundForCrossFade (string _SoundName)
    {
        if (CAudioManager.Instance != null)
            if (m_AudioCurrentCrossFade != _SoundName)
            {
                if (m_AudioCurrentCrossFade != string.Empty)
                    CAudioManager.Instance.Fade (m_AudioCurrentCrossFade, m_AudioFadeDuration, FadeType.OUT);

                CAudioManager.Instance.PlayAndFadeIn (_SoundName, PlayType.Once, m_AudioFadeDuration);
                m_AudioCurrentCrossFade = _SoundName;
            }
    }

    /// <summary>
    /// Same crossfade flow as the one-shot version, but the new sound loops.
    /// </summary>
    void AudioManager_PlayLoopedAndPrepareSoundForCrossFade (string _SoundName)
    {
        if (CAudioManager.Instance != null)
			if (m_AudioCurrentCrossFade != _SoundName)
			{
				if (m_AudioCurrentCrossFade != string.Empty)
                    CAudioManager.Instance.Fade (m_AudioCurrentCrossFade, m_AudioFadeDuration, FadeType.OUT);

                CAudioManager.Instance.PlayAndFadeIn (_SoundName, PlayType.Loop, m_AudioFadeDuration);
				m_AudioCurrentCrossFade = _SoundName;
			}
    }

    void AudioManager_RePlayLoopedAndPrepareSoundForCrossFade (string _SoundName)
    {
        if (CAudioManager.Instance != null)
			if (m_AudioCurrentCrossFade != _SoundName)
			{
                if (m_AudioCurrentCrossFade != string.Empty)
                    CAudioManager.Instance.Fade (m_AudioCurrentCrossFade, m_AudioFadeDuration, FadeType.OUT);

				// Stopping first makes the looped sound restart from the beginning even if it was
				// already playing.
				CAudioManager.Instance.Stop (_SoundName);
                CAudioManager.Instance.PlayAndFadeIn (_SoundName, PlayType.Loop, m_AudioFadeDuration);
				m_AudioCurrentCrossFade = _SoundName;
			}
    }

    void AudioManager_PlayAndFadeIn (string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.PlayAndFadeIn (_SoundName, PlayType.Once, m_AudioFadeDuration);
    }

    void AudioManager_PlayLoopedAndFadeIn (string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.PlayAndFadeIn (_SoundName, PlayType.Loop, m_AudioFadeDuration);
    }

    void AudioManager_FadeOut (string _SoundName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.Fade (_SoundName, m_AudioFadeDuration, FadeType.OUT);
    }

    /// <summary>
    /// Stored as given, with no range check.
    /// </summary>
    void AudioManager_SetFadeDuration (float _FadeDuration)
    {
        m_AudioFadeDuration = _FadeDuration;
    }

    /// <summary>
    /// Ignores m_AudioFadeDuration and always passes 0f.
    /// </summary>
    void AudioManager_PlayRandomAudioContainer (string _ContainerName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.PlayVariant (_ContainerName, PlayType.Once, 0f);
    }

    void AudioManager_StopRandomAudioContainer (string _ContainerName)
    {
        if (CAudioManager.Instance != null)
            CAudioManager.Instance.StopVariant (_ContainerName);
    }

    #endregion
}

#endregion
