using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// BootUp loads everything and hands over to Frontend, which opens the main menu.
	/// </summary>
	public class BootTests
	{
		[Fact]
		public void BootLeavesTheMainMenuActiveWithItsButtons()
		{
			TestGame.Boot();

			StartScreen lMenu = (StartScreen)UiScreen.GetScreen("MainMenu");
			Assert.NotNull(lMenu);
			Assert.Equal(UiScreen.STATE_PROCESS, lMenu.GetState());
			Assert.IsType<Frontend>(Globals.m_frontendAppState);
			Assert.Null(Globals.m_bootAppState);
			AssertButtons(lMenu);

			// Three unlocked classic levels show the other button set.
			SaveData.Game lSave = Globals.m_saveData;
			byte[] lFlags = new byte[3];
			for (int l = 0; l < 3; l++)
			{
				lFlags[l] = lSave.m_worlds[0].m_levels[l].m_genericFlags;
				lSave.m_worlds[0].m_levels[l].m_genericFlags |= SaveData.FLAG_UNLOCKED_CLASSIC;
			}
			UiScreen.Activate("MainMenu");
			TestGame.RunUntilProcess("MainMenu");
			Assert.Equal(UiScreen.STATE_PROCESS, lMenu.GetState());
			AssertButtons(lMenu);

			for (int l = 0; l < 3; l++)
			{
				lSave.m_worlds[0].m_levels[l].m_genericFlags = lFlags[l];
			}
			UiScreen.Activate("MainMenu");
			TestGame.RunUntilProcess("MainMenu");
		}

		/// <summary>
		/// "classic" and "challenge" while at most two levels of each kind are unlocked, otherwise
		/// "classic2", "challenge2" and "quickplay".
		/// </summary>
		private static void AssertButtons(StartScreen aMenu)
		{
			bool lShowAll = Globals.m_saveData.NumUnlockedClassic() > 2 || Globals.m_saveData.NumUnlockedChallenge() > 2;
			Ui.UiObject lRoot = TestGame.ScreenObject("MainMenu");
			int lEnabled = 0;
			for (int i = 0; i < aMenu.s_buttonList.Length; i++)
			{
				bool lExpected = lShowAll ? (i >= 2) : (i < 2);
				Ui.UiObject.Component lButton = lRoot.FindComponent(aMenu.s_buttonList[i]);
				Assert.NotNull(lButton);
				Assert.Equal(lExpected, lButton.m_enabled);
				if (lButton.m_enabled)
				{
					lEnabled++;
				}
			}
			Assert.Equal(lShowAll ? 3 : 2, lEnabled);
		}
	}
}
