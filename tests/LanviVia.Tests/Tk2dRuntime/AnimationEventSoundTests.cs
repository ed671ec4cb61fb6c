/*
 * Checks that animation events and CAudioControl reach the audio manager. Sounds are written into
 * a Tk2dWorld after the framework starts, and each one is then played, looped, cross-faded or
 * stopped by name. Events are sent the way the animation system sends them: a method on the
 * behaviour is called by its name through reflection. EngineHost.Frames(n, step) moves time
 * forward in fixed steps, so every fade check is a count of frames times their length.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class AnimationEventSoundTests
	{
		/// <summary>
		/// What an animation event does: calls the method of that name on the object's behaviour.
		/// </summary>
		static void AnimationEvent(MonoBehaviour _Target, string _Method, object _Argument)
		{
			// GetMethod returns null for an unknown name, which ends in a NullReferenceException,
			// and throws AmbiguousMatchException if the name is overloaded. The single argument is
			// passed as an object array.
			_Target.GetType().GetMethod(_Method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(_Target, new[] { _Argument });
		}

		static CAudioManager Audio
		{
			get { return CAudioManager.Instance; }
		}

		[Fact]
		public void SoundEventsPlayLoopAndStopSoundsByName()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("sfx_a", AudioCategory.SoundEffects, 5.0f);
				world.WriteSound("msc_a", AudioCategory.Music, 5.0f);
				CDralaviaAnimationDefaultEvents events = new GameObject("Anim").AddComponent<CDralaviaAnimationDefaultEvents>();

				AnimationEvent(events, "AudioManager_PlaySound", "sfx_a");
				AnimationEvent(events, "AudioManager_PlaySoundLooped", "msc_a");
				Assert.True(Audio.IsPlaying("sfx_a"));
				// A looped play shows up as AudioSource.loop on the sound's categorized audio, not
				// only in IsPlaying.
				Assert.True(Audio.GetCategorizedAudio("msc_a").AudioSource.loop);

				AnimationEvent(events, "AudioManager_StopSound", "sfx_a");
				Assert.False(Audio.IsPlaying("sfx_a"));
				// Stopping goes by name, so only sfx_a ends and the looped msc_a keeps playing.
				Assert.True(Audio.IsPlaying("msc_a"));
			}
		}

		[Fact]
		public void ACrossFadeFadesTheHeldSoundOutAndTheNewOneIn()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("atmo_a", AudioCategory.Music, 30.0f);
				world.WriteSound("atmo_b", AudioCategory.Music, 30.0f);
				CDralaviaAnimationDefaultEvents events = new GameObject("Anim").AddComponent<CDralaviaAnimationDefaultEvents>();
				// The fade duration is set before either cross-fade event, so it applies both to
				// the fade in of atmo_a and to the swap to atmo_b.
				AnimationEvent(events, "AudioManager_SetFadeDuration", 0.5f);

				AnimationEvent(events, "AudioManager_PlayLoopedAndPrepareSoundForCrossFade", "atmo_a");
				// Six frames of 0.1 s give 0.6 s, which is longer than the 0.5 s fade, so atmo_a
				// has reached full volume (checked to three decimals).
				EngineHost.Frames(6, 0.1f);
				Assert.Equal(1.0f, Audio.GetCategorizedAudio("atmo_a").AudioSource.volume, 3);

				AnimationEvent(events, "AudioManager_PlayLoopedAndPrepareSoundForCrossFade", "atmo_b");
				EngineHost.Frames(2, 0.1f);
				// After 0.2 s of a 0.5 s fade, atmo_b is partway up, about 0.4, so a wide range is
				// allowed.
				Assert.InRange(Audio.GetCategorizedAudio("atmo_b").AudioSource.volume, 0.2f, 0.8f);
				// Five more frames bring the time since the swap to 0.7 s, past the fade, so
				// atmo_a is gone and atmo_b is at full volume.
				EngineHost.Frames(5, 0.1f);

				Assert.False(Audio.IsPlaying("atmo_a"));
				Assert.Equal(1.0f, Audio.GetCategorizedAudio("atmo_b").AudioSource.volume, 3);
			}
		}

		[Fact]
		public void ContainerEventsPlayAndStopAVariant()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("sfx_step1", AudioCategory.SoundEffects, 5.0f);
				world.WriteRandomContainer("Steps", "sfx_step1");
				CDralaviaAnimationDefaultEvents events = new GameObject("Anim").AddComponent<CDralaviaAnimationDefaultEvents>();

				AnimationEvent(events, "AudioManager_PlayRandomAudioContainer", "Steps");
				Assert.True(Audio.IsPlaying("sfx_step1"));

				// The stop event takes the stem of the variants' names, not the container name:
				// "sfx_step" stops sfx_step1.
				AnimationEvent(events, "AudioManager_StopRandomAudioContainer", "sfx_step");
				Assert.False(Audio.IsPlaying("sfx_step1"));
			}
		}

		[Fact]
		public void AudioControlPlaysLoopedOrOnceAndStops()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("sfx_a", AudioCategory.SoundEffects, 5.0f);
				CAudioControl control = new GameObject("Fx").AddComponent<CAudioControl>();

				control.PlayAudioLoop("sfx_a");
				Assert.True(Audio.IsPlaying("sfx_a"));
				Assert.True(Audio.GetCategorizedAudio("sfx_a").AudioSource.loop);

				control.StopAudio("sfx_a", PlayType.Loop);
				Assert.False(Audio.IsPlaying("sfx_a"));

				control.PlayAudioOnce("sfx_a");
				// After the stop, a play-once call on the same name leaves the source it finds
				// with loop off.
				Assert.False(Audio.GetCategorizedAudio("sfx_a").AudioSource.loop);
			}
		}
	}
}
