using Ui;

namespace Evteto
{
	/// <summary>
	/// Challenge level select, registered as "LevelSelectChallenge": a level is unlocked by the
	/// medals won. A tap on an unlocked level selects it and shows its challenges as icons
	/// icon0..icon4 under taps challenge0..challenge4; a tap on one of those starts it.
	/// </summary>
	public class LevelSelectChallengeScreen : LevelSelectScreen
	{
		private int m_selectedWorld;
		private int m_selectedLevel;

		public LevelSelectChallengeScreen() : base("MenuLevelSelectChallengeScreen", "ChallengeLevelLocked")
		{
		}

		public override bool IsLocked(int aWorld, int aLevel)
		{
			return (Globals.m_saveData.m_worlds[aWorld].m_levels[aLevel].m_genericFlags & SaveData.FLAG_UNLOCKED_CHALLENGE) == 0;
		}

		protected override uint GetStatusMask(int aWorld, int aLevel)
		{
			return Globals.m_saveData.m_worlds[aWorld].m_levels[aLevel].m_challengeMedals;
		}

		/// <summary>
		/// Selects the level PlayData holds, or the first level when that one is locked.
		/// </summary>
		protected override void StartScreen()
		{
			m_selectedWorld = Globals.m_playData.m_world;
			m_selectedLevel = Globals.m_playData.m_level;
			if (IsLocked(m_selectedWorld, m_selectedLevel))
			{
				m_selectedWorld = 0;
				m_selectedLevel = 0;
			}
			ShowChallenges();

			m_world = m_selectedWorld;
			ShowWorld();
		}

		protected override void LevelPressed()
		{
			m_selectedWorld = Globals.m_playData.m_world;
			m_selectedLevel = Globals.m_playData.m_level;
			ShowChallenges();
		}

		public override int Pressed(string aName, UiObject aUiObject)
		{
			for (int i = 0; i < GameData.NUM_CHALLENGES_PER_LEVEL; i++)
			{
				if (aName == "challenge" + i)
				{
					Globals.m_playData.m_world = (ushort)m_selectedWorld;
					Globals.m_playData.m_level = (ushort)m_selectedLevel;
					Globals.m_playData.SetChallengeMode((uint)i);
					Fade.Global().FadeDown(0.5f, 0, 0f, 1f);
					Globals.m_frontendAppState.StartLoadingScreen();
					return PRESSED_YES;
				}
			}

			return base.Pressed(aName, aUiObject);
		}

		/// <summary>
		/// Names the selected level and shows the icons of its challenges.
		/// </summary>
		void ShowChallenges()
		{
			GameData.Level level = Globals.m_gameData.m_worlds[m_selectedWorld].m_levels[m_selectedLevel];

			m_uiObjects[0].CopyString("level_number", string.Format(Globals.m_langDatabase.FindString("INTRO_LEVEL_NUMBER"), m_selectedWorld + 1, m_selectedLevel + 1));
			m_uiObjects[0].CopyString("level_name", Globals.m_langDatabase.FindString(level.m_titleString));

			for (int i = 0; i < GameData.NUM_CHALLENGES_PER_LEVEL; i++)
			{
				Render.TexturePage.Frame icon = ChallengeMode.GetIcon(level.m_challenges[i].m_type);
				m_uiObjects[0].SetFrame("icon" + i, ref icon);
			}
		}
	}
}
