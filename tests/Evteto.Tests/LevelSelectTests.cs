using System.Diagnostics;
using System.Reflection;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The level select screens and their locked level popups, pressed as a tap presses them
	/// (InputTests shows a tap reaching Pressed), and quick play's pick.
	/// </summary>
	public class LevelSelectTests
	{
		[Fact]
		public void UnlockedClassicLevelLoadsAfterTheFade()
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			try
			{
				UiScreen lSelect = OpenScreen("LevelSelectClassic");
				Assert.Equal(UiScreen.PRESSED_YES, lSelect.Pressed("level00", null));

				Assert.Equal(0, Globals.m_playData.m_world);
				Assert.Equal(0, Globals.m_playData.m_level);
				Assert.Equal(PlayData.MODE_CLASSIC, Globals.m_playData.m_mode);
				Assert.True(UpdateUntilLoadingScreen());
			}
			finally
			{
				Globals.m_saveData = lSave;
				BackToMainMenu();
			}
		}

		[Fact]
		public void ChallengeOfTheSelectedLevelLoadsWithItsIndex()
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			Globals.m_saveData.m_worlds[0].m_levels[1].m_genericFlags |= SaveData.FLAG_UNLOCKED_CHALLENGE;
			try
			{
				UiScreen lSelect = OpenScreen("LevelSelectChallenge");
				Assert.Equal(UiScreen.PRESSED_YES, lSelect.Pressed("level01", null));
				Assert.Equal(UiScreen.PRESSED_YES, lSelect.Pressed("challenge3", null));

				Assert.Equal(0, Globals.m_playData.m_world);
				Assert.Equal(1, Globals.m_playData.m_level);
				Assert.Equal(PlayData.MODE_CHALLENGE, Globals.m_playData.m_mode);
				Assert.Equal(3, Globals.m_playData.m_challenge);
				Assert.True(UpdateUntilLoadingScreen());
			}
			finally
			{
				Globals.m_saveData = lSave;
				BackToMainMenu();
			}
		}

		[Fact]
		public void LockedLevelPopupShowsTheGemsNeededAndCancelReturns()
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			try
			{
				UiScreen lSelect = OpenScreen("LevelSelectClassic");
				lSelect.Pressed("level01", null);
				Assert.Equal(UiScreen.STATE_SUSPEND, lSelect.GetState());
				TestGame.RunUntilProcess("ClassicLevelLocked");
				UiScreen lPopup = UiScreen.GetScreen("ClassicLevelLocked");
				Assert.Equal(UiScreen.STATE_PROCESS, lPopup.GetState());

				Ui.UiObject lRoot = TestGame.ScreenObject("ClassicLevelLocked");
				Assert.Equal(string.Format(Globals.m_langDatabase.FindString("LOCKED_X_OF_Y_GEMS"), 0, 3), Text(lRoot, "required1"));
				Assert.Equal(string.Format(Globals.m_langDatabase.FindString("LOCKED_X_GEMS_TO_UNLOCK"), 3), Text(lRoot, "collect"));
				Assert.False(lRoot.FindComponent("play").m_enabled);

				// Buying is answered unpaid and unlocks nothing.
				Assert.Equal(UiScreen.PRESSED_PURCHASE, lPopup.Pressed("buy", null));
				Assert.True(((LevelSelectClassicScreen)lSelect).IsLocked(0, 1));

				lPopup.Pressed("cancel", null);
				TestGame.RunUntilProcess("LevelSelectClassic");
				Assert.Equal(UiScreen.STATE_PROCESS, lSelect.GetState());
				Assert.NotEqual(UiScreen.STATE_PROCESS, lPopup.GetState());
			}
			finally
			{
				Globals.m_saveData = lSave;
				BackToMainMenu();
			}
		}

		/// <summary>
		/// Each screen locks a level by its own mode's unlock flag in the save: here gems have
		/// unlocked three classic levels of world 1, and the challenges of world 2 are all unlocked.
		/// </summary>
		[Fact]
		public void LevelsAreLockedByTheUnlocksOfTheSave()
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			try
			{
				for (int l = 1; l < 3; l++)
				{
					Globals.m_saveData.m_worlds[0].m_levels[l].m_genericFlags |= SaveData.FLAG_UNLOCKED_CLASSIC;
				}
				Globals.m_saveData.UnlockChallengeWorld(1);

				Globals.m_playData.m_world = 0;
				Globals.m_playData.m_level = 0;
				AssertLocks("LevelSelectClassic", 3);
				AssertLocks("LevelSelectChallenge", 1);

				Globals.m_playData.m_world = 1;
				AssertLocks("LevelSelectClassic", 0);
				AssertLocks("LevelSelectChallenge", GameData.NUM_LEVELS_PER_WORLD);
			}
			finally
			{
				Globals.m_playData.m_world = 0;
				Globals.m_saveData = lSave;
				BackToMainMenu();
			}
		}

		/// <summary>
		/// With world 1 and the first two levels of world 2 unlocked, quick play, given the count
		/// StartScreen passes, picks among those alone, in both worlds.
		/// </summary>
		[Fact]
		public void QuickPlayNeverPicksALockedLevel()
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			Globals.m_saveData = new SaveData.Game();
			try
			{
				Globals.m_saveData.UnlockClassicWorld(0);
				Globals.m_saveData.m_worlds[1].m_levels[0].m_genericFlags |= SaveData.FLAG_UNLOCKED_CLASSIC;
				Globals.m_saveData.m_worlds[1].m_levels[1].m_genericFlags |= SaveData.FLAG_UNLOCKED_CLASSIC;
				Assert.Equal(14, Globals.m_saveData.NumUnlockedClassic());

				uint lDifficulty = (uint)System.Math.Max(Globals.m_saveData.NumUnlockedClassic(), Globals.m_saveData.NumUnlockedChallenge());
				bool lSecondWorld = false;
				for (int i = 0; i < 500; i++)
				{
					Globals.m_playData.SetQuickPlayMode(lDifficulty);

					byte lFlags = Globals.m_saveData.m_worlds[Globals.m_playData.m_world].m_levels[Globals.m_playData.m_level].m_genericFlags;
					Assert.NotEqual(0, lFlags & (SaveData.FLAG_UNLOCKED_CLASSIC | SaveData.FLAG_UNLOCKED_CHALLENGE));
					Assert.Equal(PlayData.MODE_CHALLENGE, Globals.m_playData.m_mode);
					Assert.InRange(Globals.m_playData.m_challenge, 0, GameData.NUM_CHALLENGES_PER_LEVEL - 1);
					lSecondWorld |= (Globals.m_playData.m_world == 1);
				}
				Assert.True(lSecondWorld);
			}
			finally
			{
				Globals.m_playData.SetClassicMode();
				Globals.m_saveData = lSave;
			}
		}

		private static UiScreen OpenScreen(string aName)
		{
			UiScreen.Activate(aName);
			TestGame.RunUntilProcess(aName);
			UiScreen lScreen = UiScreen.GetScreen(aName);
			Assert.Equal(UiScreen.STATE_PROCESS, lScreen.GetState());
			return lScreen;
		}

		/// <summary>
		/// Opens the screen on PlayData's world: its first aNumUnlocked levels show no lock, the
		/// rest do.
		/// </summary>
		private static void AssertLocks(string aScreenName, int aNumUnlocked)
		{
			OpenScreen(aScreenName);
			Ui.UiObject lRoot = TestGame.ScreenObject(aScreenName);
			for (int l = 0; l < GameData.NUM_LEVELS_PER_WORLD; l++)
			{
				Ui.UiObject lLevel = lRoot.FindChild("level" + l.ToString("00"));
				Assert.Equal(l >= aNumUnlocked, lLevel.FindComponent("lock").m_enabled);
			}
		}

		private static string Text(Ui.UiObject anObject, string aName)
		{
			FieldInfo lField = typeof(Ui.UiString).GetField("m_string", BindingFlags.NonPublic | BindingFlags.Instance);
			return (string)lField.GetValue(anObject.FindComponent(aName).m_renderObj);
		}

		/// <summary>
		/// Runs the game's updates until the front end hands over to the loading screen, which is
		/// not run; false if that has not happened within five seconds (the fade takes half of one).
		/// </summary>
		private static bool UpdateUntilLoadingScreen()
		{
			FieldInfo lState = typeof(App.Manager).GetField("s_currentAppState", BindingFlags.NonPublic | BindingFlags.Static);
			Stopwatch lTime = Stopwatch.StartNew();
			while (lTime.ElapsedMilliseconds < 5000)
			{
				Input.Update();
				App.Manager.Update();
				if (lState.GetValue(null) == Globals.m_loadingAppState)
				{
					return true;
				}
			}
			return false;
		}

		private static void BackToMainMenu()
		{
			App.Manager.ChangeState(Globals.m_frontendAppState);
			TestGame.RunUntilProcess("MainMenu");
		}
	}
}
