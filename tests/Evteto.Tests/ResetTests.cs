using System.IO;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The reset screen clears the gems or medals marked on its two rows, and the save follows
	/// as the screen fades out.
	/// </summary>
	public class ResetTests
	{
		[Fact]
		public void ResetClearsOnlyTheMarkedRowAndSavesAsTheScreenLeaves()
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			SaveData.Level lGems = lSave.m_worlds[0].m_levels[1];
			lGems.m_classicGems = 0x07;
			lGems.m_genericFlags |= SaveData.FLAG_COMPLETED_PERFECT;
			lSave.m_worlds[0].m_numGemsCollected = 3;
			lSave.m_worlds[1].m_levels[0].m_challengeMedals = 0x01;

			UiScreen.Activate("Reset");
			TestGame.RunUntilProcess("Reset");
			UiScreen lReset = UiScreen.GetScreen("Reset");
			Ui.UiObject lRoot = TestGame.ScreenObject("Reset");
			Ui.UiObject lGemRow = lRoot.FindChild("level00");
			Ui.UiObject lMedalRow = lRoot.FindChild("level01");

			// Nothing marked: reset does nothing. Medals marked and unmarked, gems marked.
			Assert.Equal(0, lReset.Pressed("reset", lRoot.FindChild("reset")));
			lReset.Pressed("level01", lMedalRow);
			lReset.Pressed("level01", lMedalRow);
			Assert.Equal(UiScreen.PRESSED_YES, lReset.Pressed("level00", lGemRow));
			Assert.Equal(Globals.m_langDatabase.FindString("RESET_PROGRESS_CLASSIC_ON"), UiText.Get(lRoot, "line1b"));
			Assert.Equal(UiScreen.PRESSED_YES, lReset.Pressed("reset", lRoot.FindChild("reset")));

			Assert.Equal(0u, lSave.GemsCollected());
			Assert.Equal(0, lSave.m_worlds[0].m_numGemsCollected);
			Assert.Equal(0, lGems.m_genericFlags & SaveData.FLAG_COMPLETED_PERFECT);
			Assert.Equal(1u, lSave.MedalsCollected());
			Assert.Equal(Globals.m_langDatabase.FindString("RESET_PROGRESS_CLASSIC_NOWT"), UiText.Get(lRoot, "line1b"));

			// An emptied row cannot be marked again; the medals go on their own.
			Assert.Equal(0, lReset.Pressed("level00", lGemRow));
			lReset.Pressed("level01", lMedalRow);
			lReset.Pressed("reset", lRoot.FindChild("reset"));
			Assert.Equal(0u, lSave.MedalsCollected());

			File.Delete(SaveData.Game.SAVE_FILE);
			lReset.Pressed("back", lRoot.FindChild("back"));
			TestGame.RunUntilProcess("Options");
			Assert.True(File.Exists(SaveData.Game.SAVE_FILE));
			SaveData.Game.Load();
			Assert.Equal(0u, Globals.m_saveData.GemsCollected());
			Assert.Equal(0u, Globals.m_saveData.MedalsCollected());

			UiScreen.Activate("MainMenu");
			TestGame.RunUntilProcess("MainMenu");
		}
	}
}
