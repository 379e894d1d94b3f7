using System;
using Ui;

namespace Evteto
{
	/// <summary>
	/// The first app state: loads what the whole game shares, then hands over to Frontend. All
	/// of it happens in its first update; the loads inside draw loading frames through
	/// DoLoadingRender while Globals.m_bootAppState is set.
	/// </summary>
	public class BootUp : App.State
	{
		public override void Update()
		{
			DoLoadingRender();

			Globals.m_folders[Globals.FOLDER_UI] = "ui";
			Globals.m_folders[Globals.FOLDER_AUDIO] = "audio";
			Globals.m_folders[Globals.FOLDER_EFFECTS] = "effects";
			Globals.m_folders[Globals.FOLDER_OBJECTS] = "env/objects";
			Globals.m_folders[Globals.FOLDER_MAPS] = "maps";
			Globals.m_folders[Globals.FOLDER_TIERS] = "env/tiers";
			Globals.m_folders[Globals.FOLDER_CHARS] = "chars";

			// The save comes first: AudioData and the screens read its options.
			SaveData.Game.Load();
			Globals.m_gameData = new GameData.Game();
			Globals.m_gameData.Initialise();
			Globals.m_playData = new PlayData.Game();
			Globals.m_playData.Initialise();

			Globals.m_langDatabase.Load(Globals.m_name1.Set(Globals.FOLDER_UI, "language", Globals.m_saveData.m_options.m_language));

			// The first use of AudioData loads every sample.
			AudioData.SetVolumeSfx(Globals.m_saveData.m_options.m_effectsVolume);

			Globals.m_plokFont = Globals.FontLoad("plok");
			Globals.m_systemFont = Globals.FontLoad("sysfont");

			Globals.m_uiPage = LoadPage(Globals.FOLDER_UI, "ingame");
			Globals.m_uiPage2 = LoadPage(Globals.FOLDER_UI, "ingame2");
			Globals.m_fePage = LoadPage(Globals.FOLDER_UI, "frontend");
			Globals.m_particlePage = LoadPage(Globals.FOLDER_EFFECTS, "particles");
			Globals.m_crittersPage = LoadPage(Globals.FOLDER_OBJECTS, "critters");
			EnvObject.Load(Globals.m_name1.Set(Globals.FOLDER_OBJECTS, "objects", "ini"));
			Meshes.Finalise();

			// An effect is triggered by the name of its definition file; two ids share one.
			for (int i = 0; i < Globals.NUM_PARTICLES; i++)
			{
				Globals.m_particlesHash[i] = Globals.m_name1.Set(Globals.FOLDER_EFFECTS, Globals.m_particlesNames[i], "ini");
				Globals.ParticlesEngine().LoadFile(Globals.m_particlesHash[i]);
			}

			// Resources come before the layout, which looks up frames, fonts and strings as it
			// loads; "default" serves the layout's boxes and is searched first.
			Ui.Engine.Install();
			Ui.Engine lUi = Globals.UiEngine();
			lUi.AddResource("default", Globals.m_fePage);
			lUi.AddResource("frontend", Globals.m_fePage);
			lUi.AddResource("ingame", Globals.m_uiPage);
			lUi.AddResource("ingame2", Globals.m_uiPage2);
			lUi.AddResource("plok", Globals.m_plokFont);
			lUi.AddResource("sysfont", Globals.m_systemFont);
			lUi.AddResource("language", Globals.m_langDatabase);
			lUi.AddDefaultHandler(new UiDefaultHandler());
			lUi.AddHandler("WidgetButtonCroppedText", WidgetButtonCroppedTextHandler.Install);
			lUi.AddHandler("WidgetButtonCroppedTextCentred", WidgetButtonCroppedTextCentredHandler.Install);
			lUi.AddHandler("WidgetSlider", WidgetSliderHandler.Install);
			lUi.AddHandler("WidgetAchievementEntry", WidgetAchievementEntryHandler.Install);
			lUi.AddHandler("WidgetLevelStatus", WidgetLevelStatusHandler.Install);
			lUi.AddHandler("WidgetLevelStatusLarge", WidgetLevelStatusHandlerLarge.Install);
			lUi.AddHandler("WidgetChimpFace", WidgetChimpFaceHandler.Install);
			lUi.AddHandler("WidgetShop", WidgetShopHandler.Install);
			lUi.AddHandler("WidgetShopNanas", WidgetShopNanasHandler.Install);
			lUi.Load(Globals.m_name1.Set(Globals.FOLDER_UI, "layout", "ini"));
			UiScreen.Open();

			// Drawn over every screen, in the front end and in the game.
			Cash.Bootup();
			System.Software.Boot();
			EvtetoSystem.SysTexturePage();
			System.Notification.s_notifyPopup = new Popup();

			Globals.m_frontendAppState = new Frontend();
			Globals.m_loadingAppState = new LoadingScreen();
			Globals.m_gameAppState = new Game();

			DoLoadingRender();

			Globals.m_bootAppState = null;
			App.Manager.ChangeState(Globals.m_frontendAppState);
		}

		/// <summary>
		/// Draws nothing over the splash: AppMain drew it into both buffers before boot, so it
		/// stays on screen until the front end draws.
		/// </summary>
		public override void DoRender()
		{
		}

		/// <summary>
		/// Draws one loading frame at once; called from inside the blocking loads.
		/// </summary>
		public void DoLoadingRender()
		{
			Globals.RenderEngine().Reset();
			Globals.RenderEngine().RenderStart();
			DoRender();
			Globals.RenderEngine().RenderEnd();
		}

		/// <summary>
		/// Loads texture page aName from folder aFolder and gives its frames quad meshes, under
		/// the name's hash as the page id.
		/// </summary>
		private static Render.TexturePage LoadPage(int aFolder, string aName)
		{
			string lName = Globals.m_name1.Set(aFolder, aName, null);
			Render.TexturePage lPage = Globals.LoadTexturePage(lName);
			Meshes.AddPage((uint)lName.GetHashCode(), lPage);
			return lPage;
		}
	}
}
