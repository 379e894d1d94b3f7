using System.Reflection;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// Starts the game once per test run as AppMain.Main does (without the splash and the main
	/// loop) and runs its frames; each test is then given a fresh save and the main menu, ready
	/// for input.
	/// </summary>
	public static class TestGame
	{
		/// <summary>
		/// Frames allowed for a screen to fade in: the screens count at least 1/60 s a frame, so
		/// the main menu's half-second fade needs about 30.
		/// </summary>
		public const int MAX_FRAMES = 300;

		private static bool s_booted = false;

		public static void Boot()
		{
			if (!s_booted)
			{
				s_booted = true;
				AppMain.s_graphics = new GraphicsContext();
				new StartConfig();
				new GameFiles.ConfigIniFile("config.ini");
				AsyncLoader.Initialise();
				new Render.Engine().Install();
				Input.Init();
				App.Manager.Create();
				RunUntilProcess("MainMenu");
			}

			// Every test starts the same way: a fresh save, English, the main menu.
			Globals.m_saveData = new SaveData.Game();
			if (Globals.m_gameState != Globals.GAMESTATE_FRONTEND)
			{
				App.Manager.ChangeState(Globals.m_frontendAppState);
				RunFrame();
			}
			OptionsScreen.ChangeLanguage("ui/language.eng");
			UiScreen.Activate("MainMenu");
			RunUntilProcess("MainMenu");
		}

		/// <summary>
		/// One pass of AppMain's loop after SystemEvents.CheckEvents.
		/// </summary>
		public static void RunFrame()
		{
			Input.Update();
			App.Manager.Update();
			Render.Engine.GetEngine().RenderStart();
			App.Manager.Render();
			Render.Engine.GetEngine().RenderEnd();
		}

		/// <summary>
		/// Runs frames until the named screen exists and takes input, at most MAX_FRAMES.
		/// </summary>
		public static void RunUntilProcess(string aScreenName)
		{
			for (int i = 0; i < MAX_FRAMES; i++)
			{
				UiScreen lScreen = UiScreen.GetScreen(aScreenName);
				if (lScreen != null && lScreen.GetState() == UiScreen.STATE_PROCESS)
				{
					return;
				}
				RunFrame();
			}
		}

		/// <summary>
		/// The screen's layout object (its first UI object).
		/// </summary>
		public static Ui.UiObject ScreenObject(string aScreenName)
		{
			FieldInfo lField = typeof(UiScreen).GetField("m_uiObjects", BindingFlags.NonPublic | BindingFlags.Instance);
			Ui.UiObject[] lObjects = (Ui.UiObject[])lField.GetValue(UiScreen.GetScreen(aScreenName));
			return lObjects[0];
		}

		/// <summary>
		/// The finger drags (aDx, aDy) from the monkey sitting on the screen, following it while
		/// the view still moves (a frame is watched first to see how it moves), and lifts: the
		/// monkey flies until a hammock holds it (or, lost, it is put back in its own), then
		/// aSettleFrames more frames let the view come to rest.
		/// </summary>
		public static void Launch(float aDx, float aDy, int aSettleFrames = 40)
		{
			MonkeyObj lMonkey = MonkeyObj.Instance();
			Assert.Equal(MonkeyObj.State.STATE_SITTING, lMonkey.GetState());
			Vector2 lDrag = new Vector2(aDx, aDy);
			Vector2 lLast = ScreenPos(lMonkey);
			PlayFrame();
			float[] lParts = { 0.0f, 0.5f, 1.0f, 1.0f };
			for (int i = 0; i < lParts.Length; i++)
			{
				// The view moves before the monkey reads the finger; easing, it goes on by
				// (1 - CAMERA_EASE) of its last step.
				Vector2 lNow = ScreenPos(lMonkey);
				Vector2 lSeen = lNow + (lNow - lLast) * (1.0f - Game.CAMERA_EASE);
				lLast = lNow;
				if (i == 0)
				{
					Input.TouchFetch(0).m_startPos = lSeen;
				}
				SetFinger(i < lParts.Length - 1, lSeen + lDrag * lParts[i]);
				PlayFrame();
			}
			Assert.True(lMonkey.IsFlying());
			for (int i = 0; i < 200 && lMonkey.IsFlying(); i++)
			{
				PlayFrame();
			}
			PlayFrames(aSettleFrames);
		}

		/// <summary>
		/// Where the monkey is on the screen, in game coordinates.
		/// </summary>
		public static Vector2 ScreenPos(MonkeyObj aMonkey)
		{
			return aMonkey.GetPos().Vector2Transform(Map.Fetch().GetMatrix());
		}

		public static void PlayFrames(int aCount)
		{
			for (int i = 0; i < aCount; i++)
			{
				PlayFrame();
			}
		}

		/// <summary>
		/// A frame of the app with the finger as SetFinger holds it (Input is not read from the
		/// touch script).
		/// </summary>
		public static void PlayFrame()
		{
			App.Manager.Update();
			Render.Engine.GetEngine().RenderStart();
			App.Manager.Render();
			Render.Engine.GetEngine().RenderEnd();
		}

		/// <summary>
		/// The finger as Input holds it (the touch script is not read here).
		/// </summary>
		public static void SetFinger(bool aDown, Vector2 aPos)
		{
			Input.Touch lTouch = Input.TouchFetch(0);
			lTouch.m_active = aDown;
			lTouch.m_currentPos = aPos;
			typeof(Input).GetField("s_numTouches", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, aDown ? 1 : 0);
		}
	}
}
