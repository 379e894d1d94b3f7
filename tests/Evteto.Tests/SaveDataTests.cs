/*
 * Checks that a game saved through SaveData.Game loads back with its cash and language, and that a
 * save file edited or cut short on disk loads as a fresh game instead. Each test fills
 * Globals.m_saveData, calls Save, and then calls Load, which replaces that global. All three tests
 * share the one save file, so each writes its own save before reading it.
 */
using System.IO;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The save game goes to /Documents/save.dat through SharpSerializer and comes back only when
	/// its checksum holds.
	/// </summary>
	public class SaveDataTests
	{
		[Fact]
		public void SavedGameLoadsBackWithItsValues()
		{
			Globals.m_saveData = new SaveData.Game();
			Globals.m_saveData.m_cash.Collect(1234);
			Globals.m_saveData.m_options.m_language = "fre";
			SaveData.Game.Save();

			// Clearing the global shows that Load builds the game from the file rather than
			// keeping the object in memory.
			Globals.m_saveData = null;
			SaveData.Game.Load();

			Assert.Equal(1234, Globals.m_saveData.m_cash.m_current);
			Assert.Equal("fre", Globals.m_saveData.m_options.m_language);
		}

		[Fact]
		public void TamperedSaveGivesAFreshGame()
		{
			Globals.m_saveData = new SaveData.Game();
			Globals.m_saveData.m_cash.Collect(1234);
			SaveData.Game.Save();

			string text = File.ReadAllText(SaveData.Game.SAVE_FILE);
			Assert.Contains("1234", text);
			// Contains above makes sure the replace changes something; the edited file stays
			// readable but no longer matches its checksum.
			File.WriteAllText(SaveData.Game.SAVE_FILE, text.Replace("1234", "9999"));

			SaveData.Game.Load();

			Assert.Equal(0, Globals.m_saveData.m_cash.m_current);
		}

		[Fact]
		public void SaveCutShortGivesAFreshGame()
		{
			Globals.m_saveData = new SaveData.Game();
			Globals.m_saveData.m_cash.Collect(1234);
			SaveData.Game.Save();

			string text = File.ReadAllText(SaveData.Game.SAVE_FILE);
			File.WriteAllText(SaveData.Game.SAVE_FILE, text.Substring(0, text.Length / 2));

			SaveData.Game.Load();

			Assert.Equal(0, Globals.m_saveData.m_cash.m_current);
			// A fresh game has one classic level unlocked in world 0, so this shows that Load
			// built a new game.
			Assert.True(Globals.m_saveData.m_worlds[0].m_numClassicUnlocked == 1);
		}
	}
}
