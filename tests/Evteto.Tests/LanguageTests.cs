using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The shipped language table, as Language.Load reads it for one language column.
	/// </summary>
	public class LanguageTests
	{
		[Fact]
		public void LanguageTableKeepsThisPlatformsRowsAndNumbersItsArguments()
		{
			string lLanguage = Globals.m_saveData != null ? Globals.m_saveData.m_options.m_language : null;
			Ui.Language lTable = new Ui.Language();
			lTable.Load("ui/language.ger");
			if (lLanguage != null)
			{
				Globals.m_saveData.m_options.m_language = lLanguage;
			}

			// language.txt follows MENU_BACK's ALL row with an IOS one, which is not this platform.
			Assert.Equal("Zurück", lTable.FindString("MENU_BACK"));
			Assert.Equal("Erfolge: 3 von 59", string.Format(lTable.FindString("achievement_count"), 3, 59));
			Assert.Equal("UNKNOWN", lTable.FindString("NO_SUCH_STRING"));

			// %s and %d are numbered in the order they stand, as printf takes its arguments.
			Assert.Equal("Anna hat 3 Edelsteine", string.Format(Ui.Language.CSharpFormattedString("%s hat %d Edelsteine"), "Anna", 3));
		}
	}
}
