using System;
using Ui;

namespace Evteto
{
	/// <summary>
	/// The 12 levels of one world, each a WidgetLevelStatusLarge child level00..level11; a swipe
	/// pages to the world on either side. A tap on a level puts its world and level in PlayData;
	/// a locked one then opens the popup screen over this one, which resumes this screen.
	/// </summary>
	public abstract class LevelSelectScreen : UiScreen
	{
		private string m_popupName;

		/// <summary>
		/// The world shown.
		/// </summary>
		protected int m_world;

		public LevelSelectScreen(string aUiComponentIniName, string aPopupName) : base(aUiComponentIniName)
		{
			m_popupName = aPopupName;
		}

		/// <summary>
		/// Whether the save holds the level locked for this screen's mode.
		/// </summary>
		public abstract bool IsLocked(int aWorld, int aLevel);

		/// <summary>
		/// The level status "refr" message: gems or medals in bits 0-4, bit 5 for perfect.
		/// </summary>
		protected abstract uint GetStatusMask(int aWorld, int aLevel);

		/// <summary>
		/// A tap on an unlocked level, whose world and level PlayData already holds.
		/// </summary>
		protected abstract void LevelPressed();

		/// <summary>
		/// Sets up the screen on the first update of its activation.
		/// </summary>
		protected virtual void StartScreen()
		{
			m_world = Globals.m_playData.m_world;
			ShowWorld();
		}

		public override void Update()
		{
			base.Update();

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
				case STATE_RESUME:
					// Back from the locked level popup.
					SetState(STATE_PROCESS);
					break;
			}
		}

		void UpdateStateActivate()
		{
			if (IsFirstUpdate())
			{
				StartScreen();
			}

			float alpha = Math.Min(GetStateTime() * 4.0f, 1.0f);
			m_uiObjects[0].Dispatch("actv", new MessageParam(alpha), true);
			if (alpha >= 1.0f)
			{
				SetState(STATE_PROCESS);
			}
		}

		void UpdateStateDeactivate()
		{
			float alpha = Math.Min(GetStateTime() * 4.0f, 1.0f);
			m_uiObjects[0].Dispatch("dact", new MessageParam(1.0f - alpha), true);
			if (alpha >= 1.0f)
			{
				SetState(STATE_NOWT);
			}
		}

		void UpdateStateProcess()
		{
			// A finger moving right shows the world on the left.
			if (IsDragged(DRAGGED_LEFT) && m_world > 0)
			{
				m_world--;
				ShowWorld();
			}
			else if (IsDragged(DRAGGED_RIGHT) && m_world < GameData.NUM_WORLDS - 1)
			{
				m_world++;
				ShowWorld();
			}
		}

		public override int Pressed(string aName, UiObject aUiObject)
		{
			if (aName == "back")
			{
				EvtetoLogoScreen logoScreen = (EvtetoLogoScreen)UiScreen.GetScreen("Logo");
				if (logoScreen != null) logoScreen.Unhide();
				UiScreen.Activate("MainMenu");
				return PRESSED_NO;
			}

			for (int i = 0; i < GameData.NUM_LEVELS_PER_WORLD; i++)
			{
				if (aName == "level" + i.ToString("00"))
				{
					Globals.m_playData.m_world = (ushort)m_world;
					Globals.m_playData.m_level = (ushort)i;

					if (IsLocked(m_world, i))
					{
						// The popup plays its own sound as it opens.
						UiScreen.Suspend();
						UiScreen.Activate(m_popupName);
						return PRESSED_IGNORE;
					}

					LevelPressed();
					return PRESSED_YES;
				}
			}

			return PRESSED_NOWT;
		}

		/// <summary>
		/// Shows the title and the state of every level of m_world.
		/// </summary>
		protected void ShowWorld()
		{
			m_uiObjects[0].CopyString("world", Globals.m_langDatabase.FindString(Globals.m_gameData.m_worlds[m_world].m_titleString));

			for (int i = 0; i < GameData.NUM_LEVELS_PER_WORLD; i++)
			{
				UiObject level = m_uiObjects[0].FindChild("level" + i.ToString("00"));
				if (level != null)
				{
					level.CopyString("number", string.Format(Globals.m_langDatabase.FindString("LEVEL_SELECT_NUMBER"), i + 1));
					level.Dispatch("refr", new MessageParam(GetStatusMask(m_world, i)), false);
					level.Enable("lock", IsLocked(m_world, i));
				}
			}
		}
	}
}
