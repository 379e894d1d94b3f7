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
	}
}
