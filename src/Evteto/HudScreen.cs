using System;
using Ui;

namespace Evteto
{
	/// <summary>
	/// The in-game HUD screen (layout "MenuHudScreen"), registered by Game as "Hud": the nanas
	/// held, the level's gems, the pause button, which pauses the game and calls the "Pause"
	/// screen over it, and the quit button, which leaves the level for the main menu. It is the
	/// current screen while a level plays; when an end screen is activated over it, it stays up
	/// beside that screen, still taking its buttons. Callers that may run outside the game check
	/// Instance() for null.
	/// </summary>
	public class HudScreen : UiScreen
	{
		/// <summary>
		/// Alpha of the buttons while they are not solid, so they do not hide the level.
		/// </summary>
		private const float BUTTON_ALPHA = 0.5f;

		private static string[] s_buttonList = new string[] { "pause_icon", "pause", "quit_icon", "quit" };

		/// <summary>
		/// Null outside the game, where there is no HUD.
		/// </summary>
		private static HudScreen s_instance = null;

		private bool m_buttonEnabled;
		private bool m_buttonSolid;
		private bool m_paused;
		private bool m_quitting;
		private uint m_gemMask;
		private string m_nanasBuffer;

		public static HudScreen Instance()
		{
			return s_instance;
		}

		public HudScreen() : base("MenuHudScreen")
		{
			s_instance = this;
			m_buttonEnabled = true;
			m_buttonSolid = false;
			m_paused = false;
			m_quitting = false;
			SetButtonSolid(false);
			EnableNana(true, true);
			ShowGems(Map.Fetch().GetGemMask());
		}

		public override void Dispose()
		{
			base.Dispose();
			s_instance = null;
		}

		public override void DoRender()
		{
			if (!Globals.m_hideHudFlag)
			{
				base.DoRender();
			}
		}

		public override void Update()
		{
			base.Update();

			switch (GetState())
			{
				case STATE_ACTIVATE:
					SetState(STATE_PROCESS);
					break;
				case STATE_DEACTIVATE:
					// An end screen has taken over; the HUD stays up beside it with its buttons.
					SetState(STATE_USER);
					break;
			}

			if (m_paused && UiScreen.GetScreen("Pause").GetState() == STATE_NOWT)
			{
				m_paused = false;
				Globals.m_gameAppState.ClearPauseFlag();
			}

			if (m_quitting && !Fade.Global().IsFading())
			{
				m_quitting = false;
				Globals.m_gameAppState.Quit();
			}

			if (Map.Fetch() != null && Map.Fetch().GetGemMask() != m_gemMask)
			{
				ShowGems(Map.Fetch().GetGemMask());
			}
		}

		public override int Pressed(string aName, UiObject aUiObject)
		{
			// Nothing while the "Pause" screen is up, whoever called it: it lies over the HUD.
			if (!m_buttonEnabled || m_quitting || Globals.m_hideHudFlag || UiScreen.GetScreen("Pause").GetState() != STATE_NOWT)
			{
				return PRESSED_NOWT;
			}

			switch (aName)
			{
				case "pause":
					m_paused = true;
					Globals.m_gameAppState.SetPauseFlag();
					UiScreen.Call("Pause");
					return PRESSED_YES;

				case "quit":
					// The game stands still while the screen fades to black, then leaves.
					m_quitting = true;
					Globals.m_gameAppState.SetPauseFlag();
					EnableButton(false);
					Fade.Global().FadeDown(0.25f);
					return PRESSED_NO;
			}

			return PRESSED_NOWT;
		}

		public void EnableButton(bool anEnable)
		{
			m_buttonEnabled = anEnable;
			for (int i = 0; i < s_buttonList.Length; i++)
			{
				m_uiObjects[0].Enable(s_buttonList[i], anEnable);
			}
		}

		/// <summary>
		/// Solid buttons are drawn fully opaque, as on the end screens; in play they are faint.
		/// </summary>
		public void SetButtonSolid(bool aSolid)
		{
			m_buttonSolid = aSolid;
			for (int i = 0; i < s_buttonList.Length; i++)
			{
				UiObject.Component button = m_uiObjects[0].FindComponent(s_buttonList[i]);
				if (button != null)
				{
					button.SetAlpha(aSolid ? 1.0f : BUTTON_ALPHA);
				}
			}
		}

		public void EnableGems(bool anEnable)
		{
			for (int i = 0; i < SaveData.NUM_GEMS_PER_LEVEL; i++)
			{
				m_uiObjects[0].Enable("gem" + i.ToString(), anEnable);
			}
		}

		/// <summary>
		/// Shows or hides the nanas held; aChanged is true when the banana count has just
		/// changed (Cash.cs), and the count shown is brought up to date.
		/// </summary>
		public void EnableNana(bool anEnable, bool aChanged)
		{
			m_uiObjects[0].Enable("nanas_icon", anEnable);
			m_uiObjects[0].Enable("nanas", anEnable);
			if (aChanged)
			{
				m_nanasBuffer = Globals.m_saveData.m_cash.GetCurrent().ToString();
				m_uiObjects[0].CopyString("nanas", m_nanasBuffer);
			}
		}

		/// <summary>
		/// Gem i is drawn filled when bit i of aGemMask is set, else as an empty slot.
		/// </summary>
		private void ShowGems(uint aGemMask)
		{
			m_gemMask = aGemMask;
			Render.TexturePage.Frame gem = Globals.m_uiPage.FindFrame("hud_gem");
			Render.TexturePage.Frame gemBackground = Globals.m_uiPage.FindFrame("hud_gembg");
			for (int i = 0; i < SaveData.NUM_GEMS_PER_LEVEL; i++)
			{
				Render.TexturePage.Frame frame = ((aGemMask >> i) & 1) != 0 ? gem : gemBackground;
				m_uiObjects[0].SetFrame("gem" + i.ToString(), ref frame);
			}
		}
	}
}
