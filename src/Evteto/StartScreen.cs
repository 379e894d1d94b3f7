/*
 * Drives the front-end start menu. Two UI objects fade in together, and the save progress decides
 * which mode buttons are shown. Button presses are forwarded to other screens or start quick-play
 * loading. Each update first lets the base class advance state time and handle taps, then runs the
 * handler for the current state. Activation lasts half a second and deactivation a quarter second,
 * after which the screen moves itself to STATE_NOWT. A flag set half a second into STATE_PROCESS
 * is cleared on every way out, and leaving by deactivation or quick play also runs the save data's
 * new-day achievement logic.
 */
using System;
using Sce.PlayStation.Core;
using Ui;

namespace Evteto
{
	public class StartScreen : UiScreen
	{
		/// <summary>
		/// Order matters: bit i of the enable mask built in UpdateStateActivate belongs to entry i
		/// here.
		/// </summary>
		public string[] s_buttonList = { "classic", "challenge", "classic2", "challenge2", "quickplay" };

		private const float COMPONENT_DEPTH = -100.0f;

		/// <summary>
		/// Indices into m_uiObjects. The base constructor adds the button object at 0 and AddObject
		/// in this constructor adds the animated one at 1, which fills the two-entry array.
		/// </summary>
		private const int BUTTON_ROOT = 0;
		private const int ANIMATION = 1;

		/// <summary>
		/// Set once STATE_PROCESS has lasted over half a second; cleared on every path out of the
		/// screen.
		/// </summary>
		private bool m_startedCrystal;

		public StartScreen() :
				base("MenuStartScreen")
		{
			AddObject ("MenuStartScreen2");
			m_uiObjects[ANIMATION].SetDepth(COMPONENT_DEPTH);

			// Init in a state where nothing is visible
			for (int i = 0; i < m_numUiObjects; i++)
			{
				m_uiObjects[i].Dispatch("actv", new Ui.MessageParam(0.0f));
			}

			MyUi.ButtonAlign(m_uiObjects[BUTTON_ROOT], s_buttonList, (uint)s_buttonList.Length);

			Render.TexturePage.Frame icon = Globals.m_uiPage.FindFrame("button_achieve");
			// Replace achievements icon by gamecentre icon
			if (icon != null)
			{
				for (int i = 0; i < m_numUiObjects; i++)
				{
					m_uiObjects[i].SetFrame("gamecentre_icon", ref icon);
				}
			}
		}

		public override void DoRender()
		{
			// Only the button object is drawn here; the animation object is drawn through the
			// pre-scene pass instead.
			m_uiObjects[BUTTON_ROOT].DoRender();
		}

		public override void RenderPreScene()
		{
			m_uiObjects[ANIMATION].RenderToList(Globals.m_gameObjManager.GetRenderList());
		}

		public override void Update()
		{
			base.Update();

			// STATE_NOWT, suspend, resume and user states need no per-frame work on this screen.
			switch (GetState())
			{
				case STATE_ACTIVATE:
					UpdateStateActivate();
					break;
				case STATE_DEACTIVATE:
					UpdateStateDeactivate();
					break;
				case STATE_PROCESS:
					UpdateStateProcess();
					break;
			}

		}

		public void UpdateStateActivate()
		{
			if (IsFirstUpdate())
			{
				// The second button set appears once more than two levels are unlocked in either
				// mode. Mask 3 (binary 00011) enables classic and challenge, and 28 (11100)
				// enables classic2, challenge2 and quickplay, so the two sets are never shown
				// together.
				bool showAll = (Globals.m_saveData.NumUnlockedClassic() > 2 || Globals.m_saveData.NumUnlockedChallenge() > 2);
				// one bit per entry of s_buttonList, lowest bit first
				uint flags = showAll? 28u : 3u;
            	for(uint i = 0; i < s_buttonList.Length; i++)
            	{
					m_uiObjects[BUTTON_ROOT].Enable(s_buttonList[i], ((flags & 1) != 0));
					flags >>= 1;
            	}
			}


			// Alpha grows at twice the state time and reaches 1 after 0.5 s. Because the base
			// Update advances at least 1/60 s per step, this takes about 30 updates at most.
			float alpha = Math.Min(GetStateTime() * 2.0f, 1.0f);
			if (alpha >= 1.0f)
			{
				m_startedCrystal = false;
				Bonus.EnableNotifications(true);
				// Input focus arrives with STATE_PROCESS; the dispatch below still runs this frame
				// with alpha 1.
				SetState(STATE_PROCESS);
			}

			for (int i = 0; i < m_numUiObjects; i++)
			{
				m_uiObjects[i].Dispatch("actv", new Ui.MessageParam(alpha), true);
			}
		}

		public void UpdateStateDeactivate()
		{
			// Four times the state time, so the screen is fully faded out after 0.25 s.
			float alpha = Math.Min(GetStateTime() * 4.0f, 1.0f);
			if (alpha >= 1.0f)
			{
				// Guaranteed transition to inactive- fallthrough
				SetState(STATE_NOWT);

				if (m_startedCrystal)
				{
					// Switching out of start screen- don't start (and stop) the bouncing crystal.
					m_startedCrystal = false;
				}

				//do daychange logic here
				Globals.m_saveData.m_achievements.NewDay(Globals.m_saveData.m_header.m_dayCountTotal, Globals.m_saveData.m_header.m_dayCountRunningTotal);
			}

			for (int i = 0; i < m_numUiObjects; i++)
			{
				// On the final update alpha is 1, so the objects receive 0 and end invisible, even
				// though the state is already STATE_NOWT.
				m_uiObjects[i].Dispatch("actv", new Ui.MessageParam(1.0f - alpha), true);
			}
		}

		public void UpdateStateProcess ()
		{
			if (!m_startedCrystal && GetStateTime() > 0.5f)
			{
				m_startedCrystal = true;
			}
		}
		
		public override int Pressed (string aName, Ui.UiObject aUiObject)
		{
			// GetScreen returns null when no "Logo" screen is registered, and the Hide calls below
			// allow for that.
			EvtetoLogoScreen logoScreen = (EvtetoLogoScreen)(UiScreen.GetScreen ("Logo"));

			switch(aName)
			{
				case "classic":
				case "classic2":
					UiScreen.Activate ("LevelSelectClassic");
					if (logoScreen != null) logoScreen.Hide();
					return PRESSED_YES;

				case "challenge":
				case "challenge2":
					UiScreen.Activate ("LevelSelectChallenge");
					if (logoScreen != null) logoScreen.Hide();
					return PRESSED_YES;

				case "quickplay":
					StartQuickPlayGame();
					return PRESSED_YES;
					
				case "gamecenter":
					Evteto.UiScreen.Activate("Achievements");
					return PRESSED_YES;
					
				case "facebook":
					return PRESSED_YES;

				case "twitter":
					return PRESSED_YES;
					
				case "options":
					UiScreen.Activate("Options");
					return PRESSED_YES;

				// Call keeps this screen rendered but stops its updates. Resetting the state time
				// restarts the half-second crystal delay once Return resumes updates in
				// STATE_PROCESS.
				case "shop":
					if (m_startedCrystal)
					{
						// Switching out of start screen- don't start (and stop) the bouncing crystal.
						SetStateTime(0.0f);
						m_startedCrystal = false;
					}
					
					UiScreen.Call("Pause");
					return PRESSED_YES;
			}			
			
			// Unknown names give PRESSED_NOWT, which plays no sound.
			return PRESSED_NOWT;
		}

		public void StartQuickPlayGame()
		{
			// Before we can load the game, we need to set up what type of quickplay game is requested.
			uint difficulty = (uint)Math.Max(
				Globals.m_saveData.NumUnlockedClassic(), Globals.m_saveData.NumUnlockedChallenge());

			// The higher unlock count sets the mode; for example, 3 classic and 5 challenge levels
			// give 5.
			Globals.m_playData.SetQuickPlayMode(difficulty);

			Fade.Global().FadeDown(0.5f, 0, 0.0f, 1.0f);
			// This screen is not deactivated here, so its state stays as it was.
			Globals.m_frontendAppState.StartLoadingScreen();

			if (m_startedCrystal)
			{
				// Switching out of start screen- don't start (and stop) the bouncing crystal.
				m_startedCrystal = false;
			}

			//do daychange logic here
			Globals.m_saveData.m_achievements.NewDay(Globals.m_saveData.m_header.m_dayCountTotal, Globals.m_saveData.m_header.m_dayCountRunningTotal);
		}
	}
}
