using System;

namespace Evteto
{
	/// <summary>
	/// The app state of the menus. Created once by BootUp; each time it is entered it registers
	/// its own menu screens, which the UiScreen registry closes all together when it is left.
	/// </summary>
	public class Frontend : App.State
	{
		/// <summary>
		/// Set by StartLoadingScreen: the loading screen follows once the fade down ends.
		/// </summary>
		private bool m_startLoading;

		public override void SwitchTo()
		{
			Globals.m_gameState = Globals.GAMESTATE_FRONTEND;

			// StartScreen draws its animation into this manager's render list.
			Globals.m_gameObjManager = new GameObjManager();

			UiScreen.AddScreen("Logo", new EvtetoLogoScreen("MenuLogoScreen"));
			UiScreen.AddScreen("MainMenu", new StartScreen());
			UiScreen.AddScreen("Options", new OptionsScreen());
			UiScreen.AddScreen("About", new AboutScreen());
			UiScreen.AddScreen("Credits", new CreditsScreen());
			UiScreen.AddScreen("Reset", new ResetScreen());
			UiScreen.AddScreen("Achievements", new AchievementsScreen());
			UiScreen.AddScreen("LevelSelectClassic", new LevelSelectClassicScreen());
			UiScreen.AddScreen("LevelSelectChallenge", new LevelSelectChallengeScreen());
			UiScreen.AddScreen("ClassicLevelLocked", new ClassicLevelScreen());
			UiScreen.AddScreen("ChallengeLevelLocked", new ChallengeLevelLockedScreen());
			UiScreen.AddScreen("Pause", new ShopScreen());

			// The logo is never the current screen, so activating the menus does not close it.
			UiScreen.SetForUpdate("Logo");
			UiScreen.SetForRender("Logo");
			UiScreen.Activate("MainMenu");

			AudioData.PlayMusic(true);
			UpdateVolume();

			Fade.Global().FadeUp(0.5f);
		}

		public override void SwitchFrom()
		{
			UiScreen.Close();
		}

		public override void Update()
		{
			UiScreen.UpdateActive();
			Cash.Update();
			System.Software.Update();
			Fade.Global().Update(App.Manager.GetUpdateTime());

			if (m_startLoading && !Fade.Global().IsFading())
			{
				m_startLoading = false;
				App.Manager.ChangeState(Globals.m_loadingAppState);
			}
		}

		/// <summary>
		/// The screens' pre-scene pass fills the object manager's render list, drawn beneath the
		/// menus; Cash, notifications and the fade go on top.
		/// </summary>
		public override void DoRender()
		{
			Globals.RenderEngine().Clear(0, Utils.MAKE_RGBA(0, 0, 0, 255));

			UiScreen.RenderActive(true);
			Globals.m_gameObjManager.GetRenderList().DoRender();
			Globals.m_gameObjManager.ClearRenderList();

			UiScreen.RenderActive(false);
			Cash.DoRender();
			System.Software.DoRender();
			UiScreen.RenderAllText();

			Fade.Global().DoRender();
		}

		/// <summary>
		/// Moves on to the loading screen for the level PlayData holds, once the fade down the
		/// caller started has ended.
		/// </summary>
		public void StartLoadingScreen()
		{
			m_startLoading = true;
		}

		/// <summary>
		/// Applies the saved music volume to the front-end music.
		/// </summary>
		public void UpdateVolume()
		{
			AudioData.SetVolumeMusic(Globals.m_saveData.m_options.m_musicVolume);
		}
	}
}
