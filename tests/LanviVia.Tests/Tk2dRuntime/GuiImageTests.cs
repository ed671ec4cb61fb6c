/*
 * Tests CGuiImage and CGuiImageSliced. A plain image sets its tk2dSprite's anchor offset from the
 * element size and alignment, divided by the sprite's scale. Changing Size re-anchors at once,
 * without a frame. SetDimensions on a sliced image sets both the sliced sprite's dimensions and
 * the element Size.
 */
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class GuiImageTests
	{
		[Fact]
		public void AnImageAnchorsItsSpriteByItsAlignmentInSpriteUnits()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject image = EngineHost.LoadObjectDescription(
					"{\"name\":\"Img\",\"components\":[{\"type\":\"tk2dSprite\",\"scale\":[2,2,1]},{\"type\":\"CGuiImage\",\"m_vSize\":[100,50],\"m_eAlignH\":\"Left\",\"m_eAlignV\":\"Top\"}]}");
				EngineHost.Frame(0.1f);
				tk2dSprite sprite = image.GetComponent<tk2dSprite>();

				// Left/top alignment with size (100,50) and scale 2 gives x = 100/2/2 = 25 and y =
				// -(50/2/2) = -12.5.
				Assert.Equal(new Vector3(25, -12.5f, 0), sprite.AnchorOffset);

				image.GetComponent<CGuiImage>().Size = new Vector2(40, 40);
				// With size (40,40), both axes become 40/2/2 = 10, with y negative for top
				// alignment.
				Assert.Equal(new Vector3(10, -10, 0), sprite.AnchorOffset);
			}
		}

		[Fact]
		public void ASlicedImageTakesNewDimensions()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CGuiImageSliced image = new GameObject("Img").AddComponent<CGuiImageSliced>();
				EngineHost.Frame(0.1f);

				// The z component of the given vector is not reflected in either result.
				image.SetDimensions(new Vector3(300, 120, 0));

				Assert.Equal(new Vector2(300, 120), image.SlicedSprite.dimensions);
				Assert.Equal(new Vector2(300, 120), image.Size);
			}
		}
	}
}
