/*
 * Drives the game's development components through EngineHost: the GUI tester that sets up the
 * managers and a test logic, a location scene started by the game creator with its camera,
 * triggers and dialog blocking, the editor data initializer, and the wrapper attribute that writes
 * one source file per marked class. Each test builds its own Tk2dWorld, writes the scenes, sounds
 * and texts it needs, advances frames, then asserts on the managers' static singletons. Those
 * singletons outlive a test, so the tests reset static fields through Kit.SetStatic or reflection
 * first, and the wrapper test puts the DLL helper singleton back in a finally block.
 */
using System;
using System.IO;
using System.Reflection;
using LanviVia;
using Tk2dRuntimeTests;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace ComponentTests
{
	public class DevSceneTests
	{
		[Fact]
		public void GuiTesterSetsUpTheFrameworkOnceAndOpensThePrefabTesterScene()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.WriteAudioSettings();
				world.WriteScene("Scn_PrefabTester", GuiScenes.Screen("Scn_PrefabTester", GuiScenes.Button("Btn", 0, 0)));
				// The flag is static and an earlier test could have left it true; resetting it
				// lets this first tester take the setup path the assertions below expect, rather
				// than behave like the second tester.
				Kit.SetStatic(typeof(CGuiTester), "bAwaked", false);
				// m_InitialGameObject names the Prefab child by the '@' path form the loader
				// resolves; the first run is expected to leave Part under it inactive.
				string tester = "{'name':'Tester','components':[{'type':'CGuiTester','m_InitialGameObject':'@Tester/Prefab'}],'children':[{'name':'Prefab','children':[{'name':'Part'}]}]}";
				GameObject first = Kit.Load(tester);
				// Three frames give the tester time to create the managers and open the written
				// Scn_PrefabTester scene before anything is checked.
				EngineHost.Frames(3);

				CDralaviaMasterManager managers = CDralaviaMasterManager.Instance;
				Assert.NotNull(managers.Get<CInputManager>());
				Assert.NotNull(managers.Get<CAudioManager>());
				Assert.NotNull(managers.Get<CGuiManager>());
				// Assert.Single also proves exactly one CTestLogic exists, a count the second
				// tester below must keep.
				CTestLogic logic = Assert.Single(managers.Get<CLogicManager>().GetLogics<CTestLogic>());
				Assert.Single(logic.GuiScreens);
				Assert.Equal("Scn_PrefabTester", logic.GuiScene);
				Assert.False(first.transform.FindChild("Prefab/Part").gameObject.activeSelf);
				// Besides the managers, the first setup is expected to set global defaults: the
				// button press sound, the effect volume, and a landscape-left screen that
				// autorotates to neither portrait nor landscape right.
				Assert.Equal("sfx_me_button_fwrd", CGuiButton.SfxPressDefault);
				Assert.Equal(CBTConstants.DEFAULT_SFX_VOLUME, CAudioManager.Instance.GetCategoryVolume(AudioCategory.SoundEffects));
				Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
				Assert.False(Screen.autorotateToPortrait || Screen.autorotateToLandscapeRight);

				// a second tester after a scene reload leaves everything as it is
				GameObject second = Kit.Load(tester);
				EngineHost.Frames(3);
				Assert.Single(CLogicManager.Instance.GetLogics<CTestLogic>());
				// The second tester's Prefab child is still active, so this run left its hierarchy
				// as loaded.
				Assert.True(second.transform.FindChild("Prefab").gameObject.activeSelf);
			}
		}

		/// <summary>
		/// A location scene opened on its own: its data handlers (location "Hall" in scene file
		/// Loc_Hall with the closeup "Hall_Chest", a trigger on the chest leading to the closeup),
		/// the dialog controller and the game creator; Loc_Hall holds the camera and the chest.
		/// </summary>
		static void WriteLocationScenes(Tk2dWorld _World)
		{
			// The camera is referenced by hierarchy path plus scene file, so it resolves only once
			// Loc_Hall is loaded; the main location and the closeup share it.
			string cam = "'m_LocationCamera':{'m_PathInHierarchy':'/Cam','m_SceneFileName':'Loc_Hall'}";
			// UIDs 1 to 4 are distinct across both handlers: closeup 3 names 2 as its parent, and
			// trigger 4 has 3 as its destination, so a click on the chest should switch to
			// Hall_Chest.
			Kit.Scene(_World, "Hall_Dev",
				"{'name':'Data','components':[{'type':'CLocationDataHandler','m_Locations':[{'m_iUid':1,'m_szSceneFile':'Loc_Hall'," +
				"'m_MainScene':{'m_iUid':2,'m_LocationName':'Hall'," + cam + "},'m_CloseupScenes':[{'m_iUid':3,'m_LocationName':'Hall_Chest','m_ParentLocationUid':2," + cam + "}]}]}," +
				"{'type':'CItemDataHandler','m_TriggerList':[{'m_iUid':4,'m_PathInHierarchy':'/Chest','m_SceneFileName':'Loc_Hall','m_bIsChildLocationTrigger':true,'m_iDstLocationUID':3,'m_ParentLocationUid':2}]}]}," +
				"{'name':'Dialogs','components':[{'type':'CDialogController'}]}," +
				"{'name':'Creator','components':[{'type':'CGameCreator'}]}");
			// The 5000 by 5000 collider fills the whole view, so the click later hits the chest
			// wherever the camera has scrolled.
			Kit.Scene(_World, "Loc_Hall",
				"{'name':'Cam','position':[0,0,-100],'components':[{'type':'Camera','orthographic':true},{'type':'CScrollZoomCameraOrtho'}]}," +
				"{'name':'Chest','components':[{'type':'BoxCollider','size':[5000,5000,1]}]}");
		}

		[Fact]
		public void GameCreatorRunsALocationSceneOnItsOwn()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			using (Kit.Texts(world, "1", "One", "Eins"))
			{
				world.WriteAudioSettings();
				// The find sound must be written into the world for IsPlaying to report it after
				// the chest click.
				world.WriteSound("sfx_sc_object_find", AudioCategory.SoundEffects, 1f);
				WriteLocationScenes(world);

				// Hall_Dev is opened alone, with no menu before it; after one 0.1 s frame the game
				// creator is expected to have set up location, audio and trigger managers, no GUI
				// manager, the InsceneObjects scene and the texts, here in German.
				EngineHost.LoadScene("Hall_Dev");
				EngineHost.Frame(0.1f);
				CDralaviaMasterManager managers = CDralaviaMasterManager.Instance;
				Assert.NotNull(managers.Get<CLocationManager>());
				Assert.NotNull(managers.Get<CAudioManager>());
				Assert.NotNull(managers.Get<CTriggerManager>());
				Assert.Null(managers.Get<CGuiManager>());
				Assert.True(SceneManager.GetSceneByName("InsceneObjects").isLoaded);
				Assert.Equal("Eins", CSingleton<CDralaviaLocaManager>.GetInstance().Get(1));
				// Both data handlers in Hall_Dev are registered, and trigger UID 4 is found
				// through them.
				Assert.Equal(2, CBaseDataHandler.NumHandlers);
				CSceneTrigger trigger = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneTrigger>(4);
				Assert.NotNull(trigger);

				// a quest's switch task enters the location, whose scene loads beside; a task enables the triggers
				CLocationManager.Instance.HandleLocationSwitch("Hall");
				// Two frames let Loc_Hall load beside Hall_Dev so the camera and trigger paths
				// resolve.
				EngineHost.Frames(2);
				CTriggerManager.Instance.Enabled = true;
				CScrollZoomCameraOrtho cam = CLocationManager.Instance.GetCurLocationCam();
				Assert.NotNull(cam);
				Assert.Same(trigger, Assert.Single(CTriggerManager.Instance.TriggerList));

				// the mouse at the top right scrolls there, the wheel zooms in
				InputDevice.MousePosition = new Vector3(1024, 768, 0);
				InputDevice.MouseScrollDelta = new Vector2(0, 1);
				EngineHost.Frame(0.1f);
				Assert.Equal(new Vector2(1, 1), cam.m_vCurScroll);
				Assert.Equal(0.9f, cam.m_fDstZoom, 4);

				// a click on the chest finds it and walks into the closeup
				InputDevice.SetMouseButton(0, true);
				EngineHost.Frame(0.1f);
				InputDevice.SetMouseButton(0, false);
				Assert.True(CAudioManager.Instance.IsPlaying("sfx_sc_object_find"));
				Assert.Equal("Hall_Chest", CLocationManager.Instance.CurLocation);

				// while a dialog runs the camera stays
				typeof(CDialogController).GetField("m_RunningDialog", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(CDialogController.Instance, new CSceneDialog());
				InputDevice.MousePosition = new Vector3(512, 384, 0);
				InputDevice.MouseScrollDelta = new Vector2(0, 1);
				EngineHost.Frame(0.1f);
				Assert.Equal(0.9f, cam.m_fDstZoom, 4);
				Assert.Equal(new Vector2(1, 1), cam.m_vCurScroll);
			}
		}

		[Fact]
		public void StartupSceneEditorDataInitializerRebuildsTheDataInTheEditorOnly()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				// RebuildData runs first so handler state from earlier tests does not count.
				CBaseDataHandler.RebuildData();
				Kit.Load("{'name':'Data','components':[{'type':'CItemDataHandler','m_TriggerList':[{'m_iUid':4}]},{'type':'CStartupSceneEditorDataInitializer'}]}");
				EngineHost.Frame(0.1f);
				// After one frame the test expects no handler registered, not even the
				// CItemDataHandler on the same object, and no object with UID 4.
				Assert.Equal(0, CBaseDataHandler.NumHandlers);
				Assert.Null(CBaseDataHandler.GetDataObjectByUIDOrNull(4));
			}
		}

		[Fact]
		public void WrapperGenerationWritesOneFilePerMarkedClassAndRefreshesOnlyOnChanges()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				// The DLL helper singleton is swapped for a recorder that counts refreshes without
				// calling the base; the finally block clears it so later tests get their own
				// instance.
				FieldInfo helper = typeof(CSingleton<CDralaviaDllHelper>).GetField("s_Instance", BindingFlags.Static | BindingFlags.NonPublic);
				CRecDllHelper recorder = new CRecDllHelper();
				helper.SetValue(null, recorder);
				try
				{
					// One pass writes every wrapper under Assets/Wrappers in the world root and
					// refreshes the asset database once for the whole batch.
					dralaviaCreateWrapperAttribute.IterateExecutingAssembly();
					string folder = Path.Combine(world.Root, "Assets", "Wrappers");
					string[] files = Directory.GetFiles(folder, "*.cs", SearchOption.AllDirectories);
					Assert.Equal(1, recorder.Refreshes);

					// each wrapper is the one the project holds in LanviVia/src
					int shipped = 0;
					foreach (Type t in typeof(CGuiTester).Assembly.GetTypes())
					{
						// A shipped wrapper is a class without namespace, named Wrapper..., whose
						// base class carries the attribute; its generated file lies in a folder
						// named after the base's namespace and must match the expected text
						// exactly.
						if (t.Name.StartsWith("Wrapper") && t.Namespace == null && t.BaseType.IsDefined(typeof(dralaviaCreateWrapperAttribute), false))
						{
							shipped++;
							string file = Path.Combine(folder, t.BaseType.Namespace, t.Name + ".cs");
							Assert.Equal("using UnityEngine;\nusing System.Collections;\n\npublic class " + t.Name + " : " + t.BaseType.FullName + "\n{}\n", File.ReadAllText(file));
						}
					}
					// The number of shipped wrappers is fixed, and the generator must write that
					// many files and no others.
					Assert.Equal(23, shipped);
					Assert.Equal(shipped, files.Length);

					// unchanged files are not written again
					dralaviaCreateWrapperAttribute.IterateExecutingAssembly();
					Assert.Equal(1, recorder.Refreshes);
					File.WriteAllText(files[0], "old");
					dralaviaCreateWrapperAttribute.IterateExecutingAssembly();
					Assert.Equal(2, recorder.Refreshes);
				}
				finally
				{
					helper.SetValue(null, null);
				}
			}
		}

		/// <summary>
		/// Counts AssetDataBaseRefresh calls in place of refreshing anything.
		/// </summary>
		class CRecDllHelper : CDralaviaDllHelper
		{
			public int Refreshes;

			public override void AssetDataBaseRefresh()
			{
				Refreshes++;
			}
		}
	}
}
