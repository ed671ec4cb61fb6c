/*
 * Checks the game's scene components: followers that copy a transform into a position or texture
 * offsets, a billboard, image switching, looping and single-shot animations, following the cursor
 * over a collider, driver and obstacle triggers, weighted random sets, the shared drag payload and
 * two KGF helpers. Most tests load a JSON hierarchy with Kit.Load, advance EngineHost frames and
 * read transforms, renderers or component flags; the weighted set test needs no world and works on
 * parsed sets directly.
 */
using System;
using System.Collections.Generic;
using Tk2dRuntimeTests;
using UnityEngine;
using Xunit;

namespace ComponentTests
{
	public class SceneComponentTests
	{
		[Fact]
		public void FollowersCopyTheirParentsPositionScaleAndFaceTheCameraLevel()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject root = Kit.Load("{'name':'R','children':[{'name':'P','position':[2,3,5],'scale':[1,1,4]}," +
					"{'name':'F','components':[{'type':'MatchPosition','ParentPosition':'@R/P'}]}," +
					"{'name':'U','components':[{'type':'MeshRenderer','materials':[{}]},{'type':'MatchPositionToUV','ParentPosition':'@R/P'}]}," +
					"{'name':'S','components':[{'type':'MeshRenderer','materials':[{}]},{'type':'MatchScaleToUV','ParentScale':'@R/P'}]}," +
					"{'name':'Cam','position':[0,10,-10],'components':[{'type':'Camera'}]}," +
					"{'name':'B','components':[{'type':'LookAtCameraYRotationOnly','cameraToLookAt':'@R/Cam'}]}]}");
				EngineHost.Frame(0.1f);

				Assert.Equal(new Vector3(2, 3, 5), root.transform.FindChild("F").position);
				// P's position (2,3,5) maps to offset (2,-3), x kept and y negated; P's scale
				// (1,1,4) maps to (-4,0).
				Assert.Equal(new Vector2(2, -3), root.transform.FindChild("U").GetComponent<Renderer>().material.mainTextureOffset);
				Assert.Equal(new Vector2(-4, 0), root.transform.FindChild("S").GetComponent<Renderer>().material.mainTextureOffset);
				// the camera is above and behind: the billboard turns to it about y only
				Vector3 forward = root.transform.FindChild("B").forward;
				Assert.Equal(-1f, forward.z, 4);
				Assert.Equal(0f, forward.y, 4);

				// Moving P shows that F follows in later frames, not only at start.
				root.transform.FindChild("P").position = new Vector3(-1, 0, 0);
				EngineHost.Frame(0.1f);
				Assert.Equal(new Vector3(-1, 0, 0), root.transform.FindChild("F").position);
			}
		}

		[Fact]
		public void ImageSwitcherShowsTheFirstImageThenCyclesAfterOneSecondAndEverySwitchTime()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				string image = "{'name':'I#','components':[{'type':'MeshRenderer'},{'type':'CGuiElement'}]}";
				GameObject root = Kit.Load("{'name':'R','components':[{'type':'WrapperCImageSwitcher','m_fSwitchTime':2,'m_ImageList':['@R/I0','@R/I1','@R/I2']}]," +
					"'children':[" + image.Replace("#", "0") + "," + image.Replace("#", "1") + "," + image.Replace("#", "2") + "]}");
				Func<string> shown = () =>
				{
					string s = "";
					for (int i = 0; i < 3; i++)
					{
						GameObject go = root.transform.FindChild("I" + i).gameObject;
						// An image counts only if active, its renderer enabled and its element
						// RenderActive, so two images shown at once would also show up in the
						// string.
						if (go.activeSelf && go.GetComponent<Renderer>().enabled && go.GetComponent<CGuiElement>().RenderActive)
						{
							s += i;
						}
					}
					return s;
				};

				// Switch time 2 s, frames of 0.5 s: image 0 at 0.5 s, image 1 from 1.0 s, still 1
				// at 2.5 s, image 2 at 3.0 s, which is 1.0 + 2, and four more frames reach 5.0 s
				// and wrap to 0.
				EngineHost.Frame(0.5f);
				Assert.Equal("0", shown());
				EngineHost.Frame(0.5f);
				Assert.Equal("1", shown());
				EngineHost.Frames(3, 0.5f);
				Assert.Equal("1", shown());
				EngineHost.Frame(0.5f);
				Assert.Equal("2", shown());
				EngineHost.Frames(4, 0.5f);
				Assert.Equal("0", shown());
			}
		}

		/// <summary>
		/// Clips are built in code, as the JSON carries only components; the components find them
		/// by the given name.
		/// </summary>
		static AnimationClip Clip(string _Name, float _Length)
		{
			AnimationClip clip = new AnimationClip();
			clip.name = _Name;
			clip.length = _Length;
			return clip;
		}

		[Fact]
		public void LoopAnimLoopsAndSingleShotAnimsEndAfterOneRun()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject root = Kit.Load("{'name':'R','children':[" +
					"{'name':'L','components':[{'type':'Animation'},{'type':'CLoopAnim','m_Anim':'@R/L','m_AnimationName':'Idle'}]}," +
					"{'name':'S','components':[{'type':'Animation'},{'type':'CSingleShotAnim','m_Anim':'@R/S','m_AnimationName':'Hit'}],'children':[{'name':'Part','position':[1,2,3]}]}," +
					"{'name':'A','components':[{'type':'Animator'},{'type':'CSingleShotAnimator','m_Animator':'@R/A'}]}]}");
				Animation loopAnim = root.transform.FindChild("L").GetComponent<Animation>();
				// The loop clip is the default clip, which would play by itself; the single-shot
				// clip is only added under the name Hit.
				loopAnim.clip = Clip("Idle", 1f);
				Animation shotAnim = root.transform.FindChild("S").GetComponent<Animation>();
				shotAnim.AddClip(Clip("Hit", 1f), "Hit");
				LanviVia.CLoopAnim loop = root.GetComponentInChildren<LanviVia.CLoopAnim>();
				LanviVia.CSingleShotAnim shot = root.GetComponentInChildren<LanviVia.CSingleShotAnim>();
				LanviVia.CSingleShotAnimator animator = root.GetComponentInChildren<LanviVia.CSingleShotAnimator>();

				// Start stops the clip that would play by itself
				EngineHost.Frame(0.1f);
				Assert.False(loop.IsAnimPlaing());
				Assert.True(loop.Play());
				Assert.True(shot.Play());
				animator.Play();
				// After 0.6 s all three play; after 1.6 s the 1 s single-shot clip has ended while
				// the loop goes on, and the animator has finished too.
				EngineHost.Frames(5, 0.1f);
				Assert.True(loop.IsAnimPlaing());
				Assert.True(shot.IsAnimPlaying());
				Assert.True(animator.IsAnimPlaying());

				EngineHost.Frames(10, 0.1f);
				Assert.True(loop.IsAnimPlaing());
				Assert.False(shot.IsAnimPlaying());
				Assert.False(animator.IsAnimPlaying());
				loop.Stop();
				Assert.False(loop.IsAnimPlaing());

				// a stopped animator holds its state
				animator.Play();
				animator.Stop();
				EngineHost.Frames(20, 0.1f);
				// Play then Stop leaves the animator reporting playing even after 2 s.
				Assert.True(animator.IsAnimPlaying());

				shot.ResetFrame();
				// ResetFrame brings S's child Part back from (1,2,3) to the origin.
				Assert.Equal(Vector3.zero, root.transform.FindChild("S/Part").localPosition);
			}
		}

		[Fact]
		public void AdjustToCamMovesItsObjectToTheCursorOnItsColliderOnceActive()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				// an orthographic camera showing 10 units over the 768 pixels
				GameObject root = Kit.Load("{'name':'R','children':[{'name':'Cam','position':[0,0,-5],'components':[{'type':'Camera','orthographic':true,'orthographicSize':5}]}," +
					"{'name':'Marker'}," +
					"{'name':'Board','components':[{'type':'BoxCollider','size':[4,4,0]},{'type':'CAdjustToCamComponent','m_MoveObject':'@R/Marker','m_Camera':'@R/Cam'}]}]}");
				CAdjustToCamComponent adjust = root.GetComponentInChildren<CAdjustToCamComponent>();
				Transform marker = root.transform.FindChild("Marker");
				// At 76.8 pixels per unit this cursor is one unit right of and one unit below the
				// screen centre, inside the 4x4 board.
				InputDevice.MousePosition = new Vector3(512 + 76.8f, 384 - 76.8f, 0);
				EngineHost.Frame(0.1f);
				// Until SetActive(true) the marker stays where it was loaded.
				Assert.Equal(Vector3.zero, marker.position);

				adjust.SetActive(true);
				EngineHost.Frame(0.1f);
				Assert.Equal(1f, marker.position.x, 3);
				Assert.Equal(-1f, marker.position.y, 3);

				// off the collider it keeps its place
				InputDevice.MousePosition = new Vector3(512 + 300, 384, 0);
				EngineHost.Frame(0.1f);
				Assert.Equal(1f, marker.position.x, 3);
			}
		}

		[Fact]
		public void TriggerForwardMarksAnObstacleHitByItsDriver()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				// the driver's front is a trigger; the obstacle's collider is on the obstacle, its model below
				GameObject driver = Kit.Load("{'name':'Car','components':[{'type':'LanviVia.CDriverEntity'}],'children':[{'name':'Front'," +
					"'components':[{'type':'BoxCollider','isTrigger':true},{'type':'Rigidbody'},{'type':'Animation'},{'type':'LanviVia.CTriggerForward'}]}]}");
				// Stray has a trigger but no CDriverEntity; the rock at z 10 first touches
				// neither, at z 20 it overlaps only Stray, and only at the origin does it meet the
				// car's front.
				GameObject stray = Kit.Load("{'name':'Stray','position':[0,0,20],'components':[{'type':'BoxCollider','isTrigger':true},{'type':'Rigidbody'},{'type':'LanviVia.CTriggerForward'}]}");
				GameObject rock = Kit.Load("{'name':'Rock','position':[0,0,10],'components':[{'type':'BoxCollider'},{'type':'LanviVia.CObstacleEntity'}],'children':[{'name':'Model'}]}");
				LanviVia.CObstacleEntity obstacle = rock.GetComponent<LanviVia.CObstacleEntity>();
				EngineHost.Frame(0.1f);
				Assert.False(obstacle.m_bDidCollide);

				// a trigger with no driver ignores the obstacle
				rock.transform.position = new Vector3(0, 0, 20);
				EngineHost.Frame(0.1f);
				Assert.False(obstacle.m_bDidCollide);

				rock.transform.position = Vector3.zero;
				EngineHost.Frame(0.1f);
				Assert.True(obstacle.m_bDidCollide);
			}
		}

		[Fact]
		public void WeightedSetsParseDrawByWeightAndValidate()
		{
			// Pairs are value@weight split by ';': weights 1, 3 and 0 sum to 4, and 7 stays in the
			// set despite weight 0, as ValidateItems accepts 7, 2 and 1.
			CWeightedIntSet set = CWeightedIntSet.Parse("1@1;2@3;7@0");
			Assert.True(set.ValidateTotalWidthMatch(4f));
			Assert.True(set.ValidateItems(new[] { 7, 2, 1 }));
			Assert.False(set.ValidateItems(new[] { 1, 2 }));
			// Key 7 lies outside 1 to 5, so the range check fails; with true and a name it throws
			// instead.
			Assert.False(set.ValidateKeyRange(1, 5));
			Assert.Throws<Exception>(() => set.ValidateKeyRange(1, 5, true, "set"));

			int[] counts = new int[8];
			// 4000 draws at weights 1:3 should give about 1000 of key 1 and 3000 of key 2,
			// allowing 300 either way; weight 0 is never drawn.
			for (int i = 0; i < 4000; i++)
			{
				counts[set.GetRandomValue()]++;
			}
			Assert.Equal(0, counts[7]);
			Assert.InRange(counts[2], 2700, 3300);
			Assert.InRange(counts[1], 700, 1300);

			// Adding an existing key or a negative weight, or removing an absent key, throws; a
			// weight Parse cannot read throws an Exception quoting the input.
			Assert.Throws<InvalidOperationException>(() => set.AddElement(2, 1f));
			Assert.Throws<InvalidOperationException>(() => set.AddElement(3, -1f));
			Assert.Throws<InvalidOperationException>(() => set.RemoveElement(3));
			Exception bad = Assert.Throws<Exception>(() => CWeightedIntSet.Parse("1@x"));
			Assert.Contains("1@x", bad.Message);

			// The clone keeps its own weights while set drops every key of weight 1 or less, 1 and
			// 7, leaving 2 with total 3; the white list then leaves the clone only 7 at weight 0,
			// and a draw from it returns 0.
			CWeightedIntSet copy = set.Clone();
			set.RemoveWeightsLessOrEqual(1f);
			Assert.Equal(new[] { 2 }, new List<int>(set.Elements));
			Assert.True(set.ValidateTotalWidthMatch(3f));
			Assert.Equal(1f, copy.GetElementWeight(1));
			copy.RemoveAllNotOnWhiteList(new List<int> { 7 });
			Assert.Equal(new[] { 7 }, new List<int>(copy.Duplicate().Elements));
			Assert.Equal(0, copy.GetRandomValue());

			// A value without '@' gets weight 1, so the total is 2 + 1 = 3.
			CWeightedFloatSet floats = CWeightedFloatSet.Parse("0.5@2;1.5");
			Assert.Equal(2f, floats.Clone().GetElementWeight(0.5f));
			Assert.True(floats.Duplicate().ValidateTotalWidthMatch(3f));
		}

		[Fact]
		public void DragPayloadIsOneSharedObjectHoldingTheLastDraggedData()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CDataObject data = new CDataObject();
				CInsceneDialogText text = new CInsceneDialogText();
				// CreateDragObject hands out the same object each time and overwrites its payload:
				// a CDataObject fills DragRef, a CInsceneDialogText fills DragInsceneRef, and the
				// other reference is cleared.
				MelveLio.CMyDragAndDropObject first = MelveLio.CMyDragAndDropObject.CreateDragObject(data);
				Assert.Same(data, first.DragRef);
				Assert.Null(first.DragInsceneRef);

				MelveLio.CMyDragAndDropObject second = MelveLio.CMyDragAndDropObject.CreateDragObject(text);
				Assert.Same(first, second);
				Assert.Null(second.DragRef);
				Assert.Same(text, second.DragInsceneRef);
			}
		}

		[Fact]
		public void KgfGivesTheObjectPathAndItsVersion()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject root = Kit.Load("{'name':'A','children':[{'name':'B','children':[{'name':'C'}]}]}");
				// The path joins names from the root object down with '/'; a root object gives
				// just its name.
				Assert.Equal("A/B/C", KGFGlobals.GetObjectPath(root.transform.FindChild("B/C").gameObject));
				Assert.Equal("A", KGFGlobals.GetObjectPath(root));
				Version version = KGFCoreVersion.GetCurrentVersion();
				Assert.Equal(new Version(1, 1, 0, 0), version);
				Assert.NotSame(version, KGFCoreVersion.GetCurrentVersion());
			}
		}
	}
}
