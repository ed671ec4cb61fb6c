/*
 * Exercises the game's smaller GUI components, built from JSON descriptions or plain GameObjects:
 * fading, image and sprite selectors, the title switcher and hiders, the resolution image choice,
 * the HUD time display, the orientation arrow and the background's loading images. Each test owns
 * a Tk2dWorld, runs EngineHost frames where a component works in Update, and reads the results
 * from sprites, text meshes, transforms and element flags. Types reached only by name go through
 * Kit.Get, Kit.Call or reflection on the game assembly.
 */
using System;
using Tk2dRuntimeTests;
using UnityEngine;
using Xunit;

namespace ComponentTests
{
	public class GuiComponentTests
	{
		[Fact]
		public void ElementFadeFadesItsSpritesAndTextsInAndOut()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject root = Kit.Load("{'name':'Fade','components':[{'type':'WrapperCGuiElementFade'}]," +
					"'children':[{'name':'S','components':[{'type':'tk2dSprite'}]},{'name':'T','components':[{'type':'tk2dTextMesh'}]}]}");
				MelveLio.CGuiElementFade fade = root.GetComponent<MelveLio.CGuiElementFade>();
				tk2dSprite sprite = root.GetComponentInChildren<tk2dSprite>();
				tk2dTextMesh text = root.GetComponentInChildren<tk2dTextMesh>();
				EngineHost.Frame(0.1f);

				// a fade time of 0.5 s moves alpha by 2 a second
				fade.SetVisible(false, 0.5f);
				// Alpha falls at 1 / 0.5 s = 2 per second, so one 0.125 s frame takes it from 1 to
				// 0.75; GetVisible stays true until three more frames bring it to 0.75 - 3 * 0.25
				// = 0.
				EngineHost.Frame(0.125f);
				Assert.Equal(0.75f, sprite.color.a, 4);
				Assert.Equal(0.75f, text.color.a, 4);
				Assert.True(fade.GetVisible());
				EngineHost.Frames(3, 0.125f);
				Assert.Equal(0f, sprite.color.a);
				Assert.False(fade.GetVisible());

				// With no time given the change is immediate: alpha is back at 1 without a frame.
				fade.SetVisible(true);
				Assert.Equal(1f, sprite.color.a);
				Assert.Equal(1f, text.color.a);
				Assert.True(fade.GetVisible());
			}
		}

		[Fact]
		public void ImageAndSpriteSelectorsShowTheChosenEntries()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject root = Kit.Load("{'name':'R','components':[{'type':'WrapperCGuiImageSelector','m_Images':['@R/A','@R/B']}]," +
					"'children':[{'name':'A','components':[{'type':'CGuiElement'}]},{'name':'B','components':[{'type':'CGuiElement'}]}," +
					"{'name':'S0','components':[{'type':'tk2dSprite'}]},{'name':'S2','components':[{'type':'tk2dSprite'}]}]}");
				MelveLio.CGuiImageSelector images = root.GetComponent<MelveLio.CGuiImageSelector>();
				CGuiElement a = root.transform.FindChild("A").GetComponent<CGuiElement>();
				CGuiElement b = root.transform.FindChild("B").GetComponent<CGuiElement>();
				// Index 1 shows B and hides A; -1 then hides every image.
				images.SetImageVisible(1);
				Assert.False(a.RenderActive || a.Enabled);
				Assert.True(b.RenderActive && b.Enabled);
				images.SetImageVisible(-1);
				Assert.False(b.RenderActive || b.Enabled);

				// the sprite selector stops at the first empty entry
				CGuiSpriteSelector sprites = root.AddComponent<CGuiSpriteSelector>();
				tk2dSprite s0 = root.transform.FindChild("S0").GetComponent<tk2dSprite>();
				tk2dSprite s2 = root.transform.FindChild("S2").GetComponent<tk2dSprite>();
				sprites.m_Sprites = new[] { s0, null, s2 };
				// With entries s0, null and s2, only s0 gets sprite id 7 and is hidden; s2 keeps
				// id 0 and stays active, as the null entry ends the walk.
				sprites.SetSpriteId(7);
				sprites.SetVisible(false);
				Assert.Equal(7, s0.spriteId);
				Assert.False(s0.gameObject.activeSelf);
				Assert.Equal(0, s2.spriteId);
				Assert.True(s2.gameObject.activeSelf);
			}
		}

		[Fact]
		public void TitleSwitcherShowsText23AndHidersHideOrShowTheirElements()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			using (Kit.Texts(world, "23", "Adventure", "Abenteuer"))
			{
				GameObject root = Kit.Load("{'name':'R','children':[" +
					"{'name':'Title','components':[{'type':'CGuiTextComponent'},{'type':'CGuiTitleSwitcher','m_TitleText':'@R/Title'}]}," +
					"{'name':'IosOnly','components':[{'type':'CGuiElement'},{'type':'WrapperCGuiElementHiderIOS'}]}," +
					"{'name':'Plain','components':[{'type':'WrapperCGuiElementHiderIOS'}]}," +
					"{'name':'Dbg','active':false,'components':[{'type':'CGuiElement','m_bEnabled':false,'m_bRenderActive':false}],'children':[{'name':'Sub','active':false}]}," +
					"{'name':'Cheat','active':false,'children':[{'name':'Sub','active':false}]}," +
					"{'name':'Hider','components':[{'type':'LanviVia.CDebugHider','m_GuiElementList':['@R/Dbg'],'m_GameObjectList':['@R/Cheat']}]}]}");
				EngineHost.Frame(0.1f);

				// Text 23 is written into the title element, in English here.
				Assert.Equal("Adventure", root.transform.FindChild("Title").GetComponent<CGuiTextComponent>().Text);
				GameObject iosOnly = root.transform.FindChild("IosOnly").gameObject;
				// The iOS hider deactivates IosOnly and turns its element off, while Plain,
				// holding the same hider without a CGuiElement, stays active.
				Assert.False(iosOnly.activeSelf);
				Assert.False(iosOnly.GetComponent<CGuiElement>().Enabled || iosOnly.GetComponent<CGuiElement>().RenderActive);
				Assert.True(root.transform.FindChild("Plain").gameObject.activeSelf);

				// The debug hider goes the other way: Dbg and Cheat start inactive and disabled,
				// and end up shown with their children active in the hierarchy.
				CGuiElement dbg = root.transform.FindChild("Dbg").GetComponent<CGuiElement>();
				Assert.True(dbg.Enabled && dbg.RenderActive);
				Assert.True(root.transform.FindChild("Dbg/Sub").gameObject.activeInHierarchy);
				Assert.True(root.transform.FindChild("Cheat/Sub").gameObject.activeInHierarchy);
			}
		}

		/// <summary>
		/// The selector is added while its root is inactive so m_Images is set before activation
		/// runs it; sizes come as width, height pairs, one child image per pair.
		/// </summary>
		static GameObject SpriteImages(string _Name, params int[] _Sizes)
		{
			GameObject root = new GameObject(_Name);
			root.SetActive(false);
			SpriteRenderer[] images = new SpriteRenderer[_Sizes.Length / 2];
			for (int i = 0; i < images.Length; i++)
			{
				GameObject go = new GameObject("Img" + i);
				go.transform.parent = root.transform;
				images[i] = go.AddComponent<SpriteRenderer>();
				images[i].sprite = new Sprite();
				images[i].sprite.textureRect = new Rect(0, 0, _Sizes[2 * i], _Sizes[2 * i + 1]);
			}
			root.AddComponent<CResolutionImageSelectorSprite>().m_Images = images;
			root.SetActive(true);
			return root;
		}

		[Fact]
		public void ResolutionImageSelectorKeepsTheImageNearestTheScreenRatioScaledToFit()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				// 1024x768 is 4:3: the 4:3 image is kept at 1152/1536
				GameObject both = SpriteImages("Both", 2048, 1024, 2048, 1536);
				Assert.False(both.transform.GetChild(0).gameObject.activeSelf);
				Assert.True(both.transform.GetChild(1).gameObject.activeSelf);
				Assert.Equal(0.75f, both.transform.GetChild(1).localScale.x, 4);

				// a 2:1 image alone is scaled down until its width fits the screen
				GameObject wide = SpriteImages("Wide", 2048, 1024);
				Assert.True(wide.transform.GetChild(0).gameObject.activeSelf);
				Assert.Equal(0.75f, wide.transform.GetChild(0).localScale.y, 4);
			}
		}

		[Fact]
		public void HudTimeDisplayShowsMinutesAndSecondsAsFourDigits()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				string digit = "{'name':'D','components':[{'type':'tk2dTextMesh'}]}";
				// Children in order are two minute digits, a fixed colon, then two second digits;
				// shown joins the five text meshes in that order.
				GameObject root = Kit.Load("{'name':'Time','components':[{'type':'CHudTimeDisplay'}],'children':[" + digit + "," + digit + ",{'name':'Colon','components':[{'type':'tk2dTextMesh','text':':'}]}," + digit + "," + digit + "]}");
				Component display = Kit.Get(root, "CHudTimeDisplay");
				Func<string> shown = () =>
				{
					string s = "";
					foreach (tk2dTextMesh t in root.GetComponentsInChildren<tk2dTextMesh>())
					{
						s += t.text;
					}
					return s;
				};

				// 125.7 s gives 2 minutes and 5 seconds with the fraction dropped, 3599 s gives
				// 59:59, and 0 pads both fields to 00.
				Kit.Call(display, "SetTime", 125.7f);
				Assert.Equal("02:05", shown());
				Kit.Call(display, "SetTime", 3599f);
				Assert.Equal("59:59", shown());
				Kit.Call(display, "SetTime", 0f);
				Assert.Equal("00:00", shown());
			}
		}

		[Fact]
		public void OrientationArrowPointsFromItsOwnerToTheTargetOnALockedLayer()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject root = Kit.Load("{'name':'Arrow','components':[{'type':'WrapperCOrientationArrow'}]," +
					"'children':[{'name':'ArrowCam','components':[{'type':'Camera'}]},{'name':'ArrowModel','children':[{'name':'Tip'}]}]}");
				MelveLio.COrientationArrow arrow = root.GetComponent<MelveLio.COrientationArrow>();
				Camera cam = root.GetComponentInChildren<Camera>();
				GameObject model = root.transform.FindChild("ArrowModel").gameObject;
				// On load the arrow locks a layer between 16 and 30 for its model and children,
				// and its camera culls only that layer.
				Assert.InRange(model.layer, 16, 30);
				Assert.Equal(model.layer, root.transform.FindChild("ArrowModel/Tip").gameObject.layer);
				Assert.Equal(1 << model.layer, cam.cullingMask);

				// the owner looks along z; a target to its right turns the arrow to 270, one to the left to 90
				GameObject owner = new GameObject("Owner");
				GameObject target = new GameObject("Target");
				arrow.SetOwnerObject(owner);
				arrow.SetTargetObject(target);
				target.transform.position = new Vector3(5, 3, 0);
				EngineHost.Frame(0.1f);
				Assert.Equal(270f, model.transform.localEulerAngles.z, 2);
				target.transform.position = new Vector3(-5, 0, 0);
				EngineHost.Frame(0.1f);
				Assert.Equal(90f, model.transform.localEulerAngles.z, 2);

				// Hiding disables the arrow's camera as well as its rendering.
				arrow.SetVisible(false);
				Assert.False(cam.enabled);
				Assert.False(arrow.RenderActive);

				// the layer is given back when the arrow goes
				int layer = model.layer;
				UnityEngine.Object.Destroy(root);
				EngineHost.Frame(0.1f);
				Assert.Equal(layer, CGlobalsBase.GetAndLockLayoutLayer());
			}
		}

		[Fact]
		public void BackgroundShowsItsLoadingImagesUnlessTheMenuHidesThem()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.WriteScene("Scn_GuiBackground", GuiScenes.Screen("Scn_GuiBackground", GuiScenes.Image("ImageSwitcher")));
				// the menu adds the background and may hide the images before it has started
				Type type = typeof(CGuiTester).Assembly.GetType("LanviVia.CGuiBackground");
				CLogic first = (CLogic)typeof(CLogicManager).GetMethod("AddLogic", Type.EmptyTypes).MakeGenericMethod(type).Invoke(CLogicManager.Instance, null);
				// The call comes before any frame, before the logic has opened its screen; the
				// images must still be hidden once the screen exists.
				Kit.Call(first, "HideLoadingImages", true);
				EngineHost.Frames(3);
				// The image switcher is searched for in the first GUI screen the logic opened.
				GameObject images = CUnityUtils.FindGameObject(((CLogicGui)first).GuiScreens[0].gameObject, "ImageSwitcher");
				Assert.False(images.activeSelf);

				// Once the screen exists, each call shows or hides the images at once without a
				// frame.
				Kit.Call(first, "HideLoadingImages", false);
				Assert.True(images.activeSelf);
				Kit.Call(first, "HideLoadingImages", true);
				Assert.False(images.activeSelf);
			}
		}
	}
}
