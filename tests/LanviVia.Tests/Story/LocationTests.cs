/*
 * Tests how the location manager moves between locations and plays their sounds, through the
 * StoryWorld helpers imported with using static. Each test builds its own StoryWorld in a using
 * block, so every test boots a fresh game and disposes it at the end. A switch to a location in
 * the same scene file takes effect at once. A switch to another file keeps the old location until
 * loading ends, so those tests run frames until Game.IsSceneReady is true and CurLocation has
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using LanviVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameTests.Story.StoryWorld;

namespace GameTests.Story
{
	public class LocationTests
	{
		[Fact]
		public void ALocationInTheSameSceneFileIsEnteredAtOnceAnotherFileIsLoadedFirst()
		{
			using (StoryWorld story = new StoryWorld())
			{
				story.Start(true);
				Locations.HandleLocationSwitch("Kiste");
				Assert.Equal("Kiste", Locations.CurLocation);
				Assert.True(Game.IsSceneReady);
				// Assert.Throws<Exception> passes only for that exact type, so throwing a subclass
				// here would fail the test.
				Assert.Throws<Exception>(() => Locations.NextLocation = "Mond");

				Locations.HandleLocationSwitch("Marktplatz");
				// The market lives in another scene file, so right after the call CurLocation
				// still names the old location; RunUntil then steps frames until the load has
				// finished.
				Assert.Equal("Kiste", Locations.CurLocation);
				story.World.RunUntil(() => Game.IsSceneReady && Locations.CurLocation == "Marktplatz");
				Assert.True(Loaded("Scn_StoryMarket") && !Loaded("Scn_StoryYard"));
				// Once the yard file is unloaded, its camera object reads as null through Unity's
				// equality for destroyed objects, while data object 6 has a live, active camera.
				Assert.True(Data<CLocationBase>(6).m_LocationCamera.GameObject.activeSelf);
				Assert.True(Data<CLocationBase>(2).m_LocationCamera.GameObject == null);
			}
		}

		[Fact]
		public void TheLocationTablesRefuseADuplicateNameNoMainLocationAndAMissingHandler()
		{
			using (StoryWorld story = new StoryWorld())
			{
				CLocationDataHandler handler = UnityEngine.Object.FindObjectOfType<CLocationDataHandler>();
				// Reads the private m_Locations list by reflection, so renaming that field makes
				// GetField return null and the test fails with a NullReferenceException instead of
				// an assertion.
				List<CLocationMain> locations = (List<CLocationMain>)typeof(CLocationDataHandler)
					.GetField("m_Locations", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(handler);
				CLocationBase shed = new CLocationBase();
				shed.m_LocationName = "Schuppen";
				// Schuppen already exists as a sub location, so this second entry makes
				// InitLocationHandler throw a message naming it as a sub scene.
				locations[1].m_CloseupScenes.Add(shed);
				Assert.Contains("(Schuppen) as SubScene", Assert.Throws<Exception>(() => Locations.InitLocationHandler()).Message);

				// The three checks run in order on one handler: first the duplicate is found, then
				// an empty list finds no main location, then the handler itself is gone.
				locations.Clear();
				Assert.Equal("No Main Scene Defined", Assert.Throws<Exception>(() => Locations.InitLocationHandler()).Message);

				// DestroyImmediate removes the object before the next call; Destroy would only
				// remove it at the end of the frame, so FindObjectOfType would still find the
				// handler.
				UnityEngine.Object.DestroyImmediate(handler.gameObject);
				Assert.Equal("Location Data Handler not found!!!", Assert.Throws<Exception>(() => Locations.InitLocationHandler()).Message);
			}
		}

		[Fact]
		public void LocationSoundsPlayWithTheirTaskOverrideAndParentFallbackAndNoJingleBackFromAChild()
		{
			// The callback runs before World.Boot, so these 10 s music clips and the random
			// container prefab are there when the first location starts its sounds.
			using (StoryWorld story = new StoryWorld(_World =>
			{
				foreach (string sound in new[] { "jgl_yard", "msc_yard", "msc_tense", "atm_yard" })
				{
					_World.WriteSound(sound, AudioCategory.Music, 10f);
				}
				_World.WriteResource("Sounds/AudioRandomContainer/rnd_yard.prefab", "{\"name\":\"rnd_yard\",\"components\":[{\"type\":\"CRandomAudio\"}]}");
			}))
			{
				CAudioManager audio = CAudioManager.Instance;
				story.Start(true);
				story.World.Frames(30);
				// the audio update task 105 has its own music
				Assert.True(audio.IsPlaying("jgl_yard") && audio.IsPlaying("atm_yard") && audio.IsPlaying("msc_tense"));
				// Unity names instantiated prefabs with a "(Clone)" suffix, so finding this object
				// shows that the location's random container was spawned.
				Assert.NotNull(GameObject.Find("rnd_yard(Clone)"));
				// The jingle is stopped here so the check further down shows that returning from
				// the child does not start it again.
				audio.Stop("jgl_yard");

				// the shed has no sounds of its own: its parent's go on
				Locations.HandleLocationSwitch("Schuppen");
				story.World.Frames(30);
				Assert.True(audio.IsPlaying("msc_yard") && audio.IsPlaying("atm_yard"));
				Assert.False(audio.IsPlaying("msc_tense"));
				Locations.HandleLocationSwitch("Schrottplatz");
				story.World.Frames(1);
				Assert.False(audio.IsPlaying("jgl_yard"));

				// the market has none and no parent: the music ends
				Locations.HandleLocationSwitch("Marktplatz");
				story.World.RunUntil(() => Game.IsSceneReady && Locations.CurLocation == "Marktplatz");
				story.World.Frames(30);
				// Thirty frames after the market becomes current, the yard's music has stopped,
				// because the market has no sounds and no parent to take them from.
				Assert.False(audio.IsPlaying("msc_yard"));
			}
		}
	}
}
