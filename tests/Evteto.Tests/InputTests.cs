using System.Globalization;
using System.IO;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// A touch script finger, placed on screen through the render engine's own camera matrix,
	/// comes back from Input at the game position it was aimed at, and taps the button there.
	/// </summary>
	public class InputTests
	{
		[Fact]
		public void ScriptedTouchIsATapAtItsGamePosition()
		{
			TestGame.Boot();

			// The centre of the main menu's "options" button, in game units.
			Ui.UiObject lOptions = TestGame.ScreenObject("MainMenu").FindChild("options");
			Assert.NotNull(lOptions);
			Ui.UiObject.Component lTap = null;
			for (int i = 0; i < lOptions.GetNumComponents(); i++)
			{
				if (lOptions.GetComponent(i).m_data.GetType() == Ui.Data.TYPE_INPUT_TAP)
				{
					lTap = lOptions.GetComponent(i);
				}
			}
			Assert.NotNull(lTap);
			Vector2 lTarget = lTap.m_currentRect.m_min + lTap.m_currentRect.m_max * 0.5f;

			// Game units to clip space by the camera matrix (row vectors), then to device pixels.
			Mat44 lCamera = new Mat44();
			Globals.RenderEngine().GetCameraMatrix(ref lCamera);
			float lClipX = lTarget.X * lCamera.r00() + lTarget.Y * lCamera.r10() + lCamera.r30();
			float lClipY = lTarget.X * lCamera.r01() + lTarget.Y * lCamera.r11() + lCamera.r31();
			float lPixelX = (lClipX + 1.0f) * 0.5f * AppMain.s_graphics.Screen.Width;
			float lPixelY = (1.0f - lClipY) * 0.5f * AppMain.s_graphics.Screen.Height;
			Assert.InRange(lPixelX, 0.0f, AppMain.s_graphics.Screen.Width);
			Assert.InRange(lPixelY, 0.0f, AppMain.s_graphics.Screen.Height);

			// No other test advances SystemEvents, so this script's frames count from here.
			string lScript = Path.Combine(Path.GetTempPath(), "evteto_input_test.txt");
			File.WriteAllLines(lScript, new string[]
			{
				"1 down " + lPixelX.ToString("R", CultureInfo.InvariantCulture) + " " + lPixelY.ToString("R", CultureInfo.InvariantCulture),
				"3 up",
			});
			System.Environment.SetEnvironmentVariable("PSM_TOUCH", lScript);

			SystemEvents.CheckEvents();
			TestGame.RunFrame();
			Assert.Equal(1, Input.GetNumTouches());
			Assert.True(Input.TouchFetch(0).IsActive());
			AssertNear(lTarget, Input.TouchFetch(0).GetStartPos());
			AssertNear(lTarget, Input.TouchFetch(0).GetCurrentPos());

			SystemEvents.CheckEvents();
			TestGame.RunFrame();
			Assert.Equal(1, Input.GetNumTouches());

			// On the release frame no finger counts, but the position stays for the tap.
			SystemEvents.CheckEvents();
			TestGame.RunFrame();
			Assert.Equal(0, Input.GetNumTouches());
			Assert.False(Input.TouchFetch(0).IsActive());
			AssertNear(lTarget, Input.TouchFetch(0).GetCurrentPos());

			// The tap reached StartScreen.Pressed("options"), which activates the options screen.
			Assert.Equal(UiScreen.STATE_ACTIVATE, UiScreen.GetScreen("Options").GetState());

			UiScreen.Activate("MainMenu");
			TestGame.RunUntilProcess("MainMenu");
		}

		private static void AssertNear(Vector2 anExpected, Vector2 anActual)
		{
			Assert.InRange(anActual.X, anExpected.X - 0.01f, anExpected.X + 0.01f);
			Assert.InRange(anActual.Y, anExpected.Y - 0.01f, anExpected.Y + 0.01f);
		}
	}
}
