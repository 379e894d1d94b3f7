using System;
using System.Collections.Generic;
using System.Reflection;
using Sce.PlayStation.Core;
using Evteto;
using Render;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The render engine's camera, texture pages (the shipped in-game UI page, loaded afresh),
	/// sprites seen as the quads they queue in the UI batch, and mesh sprite boxes.
	/// </summary>
	public class RenderTests
	{
		private const string PAGE = "ui/ingame";

		[Fact]
		public void CameraFillsTheScreenWithTheGame()
		{
			TestGame.Boot();
			Mat44 lCamera = new Mat44();
			Globals.RenderEngine().GetCameraMatrix(ref lCamera);

			// The game is turned on the screen: game (0, 480) is its bottom right corner and game
			// (320, 0) its top left, in clip space.
			AssertClip(lCamera, new Vector2(0.0f, StartConfig.s_render.m_height), new Vector2(1.0f, -1.0f));
			AssertClip(lCamera, new Vector2(StartConfig.s_render.m_width, 0.0f), new Vector2(-1.0f, 1.0f));
		}

		[Fact]
		public void SpareFrameOfALoadedPageIsGivenOutAndSearchPassesIt()
		{
			TestGame.Boot();
			TexturePage lPage = new TexturePage();
			lPage.Load(PAGE, PAGE, "png", 1);
			uint lLoaded = lPage.GetNumFrames();

			TexturePage.Frame lSpare = lPage.AddFrame();
			Assert.NotNull(lSpare);
			Assert.Equal(lLoaded + 1, lPage.GetNumFrames());
			Assert.Null(lPage.FindFrame("no_such_frame"));
			lSpare.m_name = "spare";
			Assert.Same(lSpare, lPage.FindFrame("spare"));
			lPage.Unload();
		}

		[Fact]
		public void PageWithSpareSlotsSortsAndFindsEveryFrame()
		{
			TestGame.Boot();
			TexturePage lPage = new TexturePage();
			lPage.Load(PAGE, PAGE, "png", 2);
			lPage.Sort();
			AssertAllFound(lPage);
			lPage.Unload();
		}

		[Fact]
		public void SortedPageLoadedAgainFindsEveryFrame()
		{
			TestGame.Boot();
			TexturePage lPage = new TexturePage();
			lPage.Load(PAGE, PAGE, "png", 0);
			lPage.Sort();
			lPage.Unload();
			lPage.Load(PAGE, PAGE, "png", 0);
			AssertAllFound(lPage);
			lPage.Unload();
		}

		[Fact]
		public void YFlipReversesVOnlyAndCombinesWithXFlip()
		{
			TestGame.Boot();
			TexturePage.Frame lFrame = Globals.m_uiPage.FindFrame("hud_gem");
			Sprite lSprite = new Sprite();
			try
			{
				lSprite.SetFrame(ref lFrame, 1.0f);
				lSprite.SetPos(new Vector2(160.0f, 240.0f));

				// The top left vertex's U and V.
				lSprite.SetFlags((UInt16)Sprite.Flags.FLAG_YFLIP);
				float[] lVert = Drawn(lSprite);
				Assert.Equal(lFrame.m_uv0.X, lVert[6]);
				Assert.Equal(lFrame.m_uv1.Y, lVert[7]);

				lSprite.SetFlags((UInt16)(Sprite.Flags.FLAG_XFLIP | Sprite.Flags.FLAG_UPDATE_VERTS));
				lVert = Drawn(lSprite);
				Assert.Equal(lFrame.m_uv1.X, lVert[6]);
				Assert.Equal(lFrame.m_uv1.Y, lVert[7]);
			}
			finally
			{
				lSprite.Dispose();
			}
		}

		[Fact]
		public void ScaledSpritePartlyOnScreenIsKept()
		{
			TestGame.Boot();
			TexturePage.Frame lFrame = Globals.m_uiPage.FindFrame("hud_gem");
			Sprite lSprite = new Sprite();
			try
			{
				// 32 units wide, centred, scaled 3 and seen once on screen: moved with its centre
				// 30 units off the left edge, 18 units of it are still on screen.
				lSprite.SetFrame(ref lFrame, 1.0f);
				lSprite.SetScale(3.0f);
				lSprite.SetPos(new Vector2(160.0f, 240.0f));
				Assert.True(lSprite.IsVisible());
				lSprite.SetPos(new Vector2(-30.0f, 240.0f));
				Assert.True(lSprite.IsVisible());

				lSprite.SetPos(new Vector2(-60.0f, 240.0f));
				Assert.False(lSprite.IsVisible());
			}
			finally
			{
				lSprite.Dispose();
			}
		}

		[Fact]
		public void MoreSpritesThanConfigRoomAreMadeAndDrawn()
		{
			TestGame.Boot();
			TexturePage.Frame lFrame = Globals.m_uiPage.FindFrame("hud_gem");
			int lRoom = StartConfig.s_render.m_spriteVerts / Sprite.NUM_INDEX_PER_SPRITE;
			List<Sprite> lSprites = new List<Sprite>();
			try
			{
				for (int i = 0; i <= lRoom; i++)
				{
					lSprites.Add(new Sprite());
				}
				Sprite lLast = lSprites[lRoom];
				lLast.SetFrame(ref lFrame, 1.0f);
				lLast.SetPos(new Vector2(100.0f, 200.0f));

				// The top left vertex, 16 units up and left of the centre.
				float[] lVert = Drawn(lLast);
				Assert.Equal(84.0f, lVert[0]);
				Assert.Equal(184.0f, lVert[1]);
			}
			finally
			{
				for (int i = 0; i < lSprites.Count; i++)
				{
					lSprites[i].Dispose();
				}
			}
		}

		[Fact]
		public void EngineCreatedAgainGivesNoLiveSpriteSlotOut()
		{
			TestGame.Boot();
			FieldInfo lIndex = typeof(Sprite).GetField("m_index", BindingFlags.NonPublic | BindingFlags.Instance);
			Sprite lLive = new Sprite();
			int lSlot = (ushort)lIndex.GetValue(lLive);
			Sprite.EngineCreation();
			List<Sprite> lSprites = new List<Sprite>();
			try
			{
				for (int i = 0; i <= lSlot; i++)
				{
					lSprites.Add(new Sprite());
					Assert.NotEqual(lSlot, (ushort)lIndex.GetValue(lSprites[i]));
				}
			}
			finally
			{
				lLive.Dispose();
				for (int i = 0; i < lSprites.Count; i++)
				{
					lSprites[i].Dispose();
				}
			}
		}

		[Fact]
		public void ParentedMeshSpriteWithNoFrameHasAScreenBox()
		{
			TestGame.Boot();
			MeshSprite lSprite = new MeshSprite();
			Parent lParent = new Parent();
			lSprite.SetParent(ref lParent, 1.0f);
			lSprite.SetPos(new Vector2(100.0f, 200.0f));

			Box2f lBox = new Box2f();
			lSprite.GetScreenBbox(ref lBox);
			Assert.Equal(100.0f, lBox.m_min.X);
			Assert.Equal(200.0f, lBox.m_min.Y);
			Assert.Equal(100.0f, lBox.m_max.X);
			Assert.Equal(200.0f, lBox.m_max.Y);
		}

		private static void AssertClip(Mat44 aCamera, Vector2 aGame, Vector2 aClip)
		{
			float lX = aGame.X * aCamera.r00() + aGame.Y * aCamera.r10() + aCamera.r30();
			float lY = aGame.X * aCamera.r01() + aGame.Y * aCamera.r11() + aCamera.r31();
			Assert.InRange(lX, aClip.X - 0.001f, aClip.X + 0.001f);
			Assert.InRange(lY, aClip.Y - 0.001f, aClip.Y + 0.001f);
		}

		private static void AssertAllFound(TexturePage aPage)
		{
			for (uint i = 0; i < aPage.GetNumFrames(); i++)
			{
				TexturePage.Frame lFrame = aPage.GetFrame(i);
				Assert.Same(lFrame, aPage.FindFrame(lFrame.m_name));
			}
		}

		/// <summary>
		/// The sprite's first queued vertex (x, y, r, g, b, a, u, v, texture) once culled and
		/// drawn into the UI batch, which is then flushed.
		/// </summary>
		private static float[] Drawn(Sprite aSprite)
		{
			UiScreen.RenderAllText();
			Assert.True(aSprite.IsVisible());
			aSprite.DoRender();
			float[] lVerts = (float[])typeof(UiScreen).GetField("s_textVerts", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			float[] lVert = new float[9];
			Array.Copy(lVerts, lVert, 9);
			UiScreen.RenderAllText();
			return lVert;
		}
	}
}
