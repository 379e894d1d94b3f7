using System.Reflection;
using Sce.PlayStation.Core.Graphics;
using Evteto;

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
	}
}
