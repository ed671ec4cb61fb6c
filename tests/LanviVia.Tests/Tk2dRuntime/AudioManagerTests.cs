/*
 * Tests the audio manager directly: playing by prefab name, category volume and mute, ducking,
 * fades, delays, end-of-clip actions, random variants and saving category settings. Each test
 * writes its sounds with WriteSound (name, category, length, then optional volume and keep flag)
 * and moves time with EngineHost frames of fixed length. The expected volumes and times follow
 * from those lengths and frame steps, as each test's numbers show. Instances counts the children
 * of AudioPrefabsContainer by exact name, which shows whether a sound's object is shared or has
 * been removed.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class AudioManagerTests
	{
		static CAudioManager Audio
		{
			get { return CAudioManager.Instance; }
		}

		static AudioSource Source(string _Name)
		{
			return Audio.GetCategorizedAudio(_Name).AudioSource;
		}

		/// <summary>
		/// Compares names exactly, so a child named with a "(Clone)" suffix would not be counted.
		/// </summary>
		static int Instances(string _Name)
		{
			int count = 0;
			Transform container = GameObject.Find("AudioPrefabsContainer").transform;
			for (int i = 0; i < container.childCount; i++)
			{
				if (container.GetChild(i).name == _Name)
				{
					count++;
				}
			}
			return count;
		}

		[Fact]
		public void ASoundIsPlayedByItsPrefabNameAndHasOneInstance()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("sfx_a", AudioCategory.SoundEffects, 1.0f);

				Assert.True(Audio.Play("sfx_a"));
				// Playing the same name twice succeeds both times but reuses the single instance,
				// as the count below checks.
				Assert.True(Audio.Play("sfx_a"));
				EngineHost.Frame(0.1f);

				Assert.True(Audio.IsPlaying("sfx_a"));
				Assert.Equal(1, Instances("sfx_a"));
				Assert.False(Audio.Play("sfx_missing"));
			}
		}

		[Fact]
		public void ASoundThatNeedNotBeKeptIsRemovedWhenItHasEnded()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				// The last argument marks the sound as not to be kept. Ten frames of 0.05 s give
				// 0.5 s, well past the 0.2 s clip, so its instance has been removed.
				world.WriteSound("sfx_short", AudioCategory.SoundEffects, 0.2f, 1.0f, false);

				Audio.Play("sfx_short");
				EngineHost.Frames(10, 0.05f);

				Assert.False(Audio.IsPlaying("sfx_short"));
				Assert.Equal(0, Instances("sfx_short"));
			}
		}

		[Fact]
		public void CategoryVolumeAndMuteApplyToTheSoundsOfThatCategory()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("sfx_a", AudioCategory.SoundEffects, 5.0f, 0.8f);
				world.WriteSound("msc_a", AudioCategory.Music, 5.0f);
				Audio.Play("sfx_a");
				Audio.Play("msc_a");

				Audio.SetCategoryVolume(AudioCategory.SoundEffects, 0.5f);
				Audio.SetCategoryMute(AudioCategory.SoundEffects, true);

				// The sound's own volume of 0.8 times the category's 0.5 gives 0.4. Music, in
				// another category, keeps 1.0 and is not muted.
				Assert.Equal(0.4f, Source("sfx_a").volume, 4);
				Assert.True(Source("sfx_a").mute);
				Assert.Equal(1.0f, Source("msc_a").volume, 4);
				Assert.False(Source("msc_a").mute);

				Audio.SetCategoryVolume(AudioCategory.SoundEffects, 0.005f);
				// Setting the category to 0.005 reads back as exactly 0, and 3.0 is clamped to 1.
				Assert.Equal(0.0f, Audio.GetCategoryVolume(AudioCategory.SoundEffects));
				Audio.SetCategoryVolume(AudioCategory.SoundEffects, 3.0f);
				Assert.Equal(1.0f, Audio.GetCategoryVolume(AudioCategory.SoundEffects));
			}
		}

		[Fact]
		public void ADuckingSoundLowersTheMusicWhileItPlays()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("msc_a", AudioCategory.Music, 30.0f);
				world.WriteSound("spk_a", AudioCategory.Speech, 1.0f);
				Audio.Play("msc_a", PlayType.Loop);

				// The third argument makes the speech duck the music. After 0.5 s the music is at
				// 0.4. Two more seconds outlast the 1 s speech, and the music is back at 1.0.
				Audio.Play("spk_a", PlayType.Once, true);
				EngineHost.Frames(5, 0.1f);
				Assert.Equal(0.4f, Source("msc_a").volume, 3);
				Assert.Equal(1.0f, Source("spk_a").volume, 3);

				EngineHost.Frames(20, 0.1f);
				Assert.False(Audio.IsPlaying("spk_a"));
				Assert.Equal(1.0f, Source("msc_a").volume, 3);
			}
		}

		[Fact]
		public void FadingInRaisesTheVolumeAndFadingOutStopsTheSound()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("msc_a", AudioCategory.Music, 30.0f);

				Audio.PlayAndFadeIn("msc_a", PlayType.Loop, 1.0f);
				EngineHost.Frames(5, 0.1f);
				// Halfway through the 1 s fade in (5 × 0.1 s) the volume is 0.5 to two decimals.
				// After 1.1 s in all it is at full volume.
				Assert.Equal(0.5f, Source("msc_a").volume, 2);
				EngineHost.Frames(6, 0.1f);
				Assert.Equal(1.0f, Source("msc_a").volume, 3);

				Audio.Fade("msc_a", 0.5f, FadeType.OUT);
				EngineHost.Frames(6, 0.1f);
				// A fade out stops the sound once 0.6 s have passed for the 0.5 s fade, instead of
				// leaving it playing at zero volume.
				Assert.False(Audio.IsPlaying("msc_a"));
			}
		}

		[Fact]
		public void ADelayedSoundStartsWhenItsDelayHasRunOut()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("sfx_a", AudioCategory.SoundEffects, 5.0f);

				Audio.Play("sfx_a", PlayType.Once, 0.5f);
				// After 0.3 s of the 0.5 s delay the sound is waiting and not playing. After 0.7 s
				// it has started.
				EngineHost.Frames(3, 0.1f);
				Assert.True(Audio.IsDelayed("sfx_a"));
				Assert.False(Audio.IsPlaying("sfx_a"));

				EngineHost.Frames(4, 0.1f);
				Assert.True(Audio.IsPlaying("sfx_a"));
			}
		}

		[Fact]
		public void TheActionOfASoundRunsOnceWhenTheClipHasEnded()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("spk_a", AudioCategory.Speech, 0.3f);
				List<object> calls = new List<object>();

				Audio.PlayWithAction("spk_a", p => calls.Add(p[0]), new object[] { "done" });
				EngineHost.Frames(2, 0.1f);
				Assert.Empty(calls);

				EngineHost.Frames(10, 0.1f);
				// The action fires after the 0.3 s clip ends, and the list holding exactly one
				// "done" shows it ran only once over 1.2 s.
				Assert.Equal(new object[] { "done" }, calls);
			}
		}

		[Fact]
		public void AVariantIsPlayedFromItsRandomContainer()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteSound("sfx_v1", AudioCategory.SoundEffects, 5.0f);
				world.WriteSound("sfx_v2", AudioCategory.SoundEffects, 5.0f);
				world.WriteRandomContainer("Steps", "sfx_v1", "sfx_v2");

				// The last argument picks the variant by index, starting at zero, so 1 plays
				// sfx_v2. Without it the choice is random, so the next check accepts either one.
				Assert.True(Audio.PlayVariant("Steps", PlayType.Once, 0f, 1));
				Assert.True(Audio.IsPlaying("sfx_v2"));
				Assert.False(Audio.IsPlaying("sfx_v1"));

				// As with the container events, stopping takes the stem shared by the variants'
				// names.
				Audio.StopVariant("sfx_v");
				Assert.False(Audio.IsPlaying("sfx_v2"));

				Assert.True(Audio.PlayVariant("Steps", PlayType.Once, 0f));
				Assert.True(Audio.IsPlaying("sfx_v1") || Audio.IsPlaying("sfx_v2"));
				Assert.False(Audio.PlayVariant("NoSuchContainer", PlayType.Once, 0f));
			}
		}

		[Fact]
		public void CategorySettingsSurviveSerializeAndDeserialize()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				Audio.SetCategoryVolume(AudioCategory.Music, 0.25f);
				Audio.SetCategoryMute(AudioCategory.Speech, true);
				MemoryStream saved = new MemoryStream();
				Audio.Serialize(saved);

				Audio.SetCategoryVolume(AudioCategory.Music, 1.0f);
				Audio.SetMuteAllCategories(false);
				// Serialize leaves the stream at its end, so the position is reset to 0 before
				// DeSerialize reads it back.
				saved.Position = 0;
				Audio.DeSerialize(saved);

				Assert.Equal(0.25f, Audio.GetCategoryVolume(AudioCategory.Music));
				Assert.True(Audio.GetCategoryMute(AudioCategory.Speech));
				// Only the settings that were saved come back: speech is muted again, and music
				// keeps the unmuted state it had when saved.
				Assert.False(Audio.GetCategoryMute(AudioCategory.Music));
			}
		}
	}
}
