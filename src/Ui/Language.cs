/*
 * Loads one language column of a tab-separated string table into a lookup keyed by lower-cased
 * IDs. Printf-style placeholders are turned into numbered .NET format items, and strings are
 * served by key or by position.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Sce.PlayStation.Core;

namespace Ui
{
	public class Language
	{
		Dictionary<string, string> m_strings;
		private const string s_unknown = "UNKNOWN";

		public Language()
		{

		}
		public Language(string aFilename)
		{
			Load(aFilename);
		}

		/// <summary>
		/// Packs four characters little-endian into one Int32, so MAKEID('A','B','C','D') is
		/// 0x44434241. LOADID does the same with the first four bytes of an array.
		/// </summary>
		public static Int32 MAKEID(char a, char b, char c, char d)
		{
			return (a | (b << 8) | (c << 16) | (d << 24));
		}


		public static Int32 LOADID(Byte[] a)
		{
			return (a[0] | (a[1] << 8) | (a[2] << 16) | (a[3] << 24));
		}

		public static string CSharpFormattedString(string s)
		{
			while (s.IndexOf("%d") != -1) s = s.Substring(0, s.IndexOf("%d")) + "{x}" + s.Substring(s.IndexOf("%d") + 2);
			while (s.IndexOf("%s") != -1) s = s.Substring(0, s.IndexOf("%s")) + "{x}" + s.Substring(s.IndexOf("%s") + 2);
			while (s.IndexOf("%02d") != -1) s = s.Substring(0, s.IndexOf("%02d")) + "{x}" + s.Substring(s.IndexOf("%02d") + 4);

			int substitutionId = 0;

			// Each pass numbers the leftmost remaining marker, so "Score %d of %s" becomes "Score
			// {0} of {1}".
			while (s.IndexOf("{x}") != -1)
			{
				s = s.Substring(0, s.IndexOf("{x}")) + "{" + (substitutionId++) + "}" + s.Substring(s.IndexOf("{x}") + 3);
			}

			return s;
		}

		public void Load(string aFilename)
		{
			m_strings = new Dictionary<string, string>();

			using TextReader tsv = new StreamReader("/Application/Resources/ui/language.txt");

			int languageColumn = 0;

			// Only the last three characters of the name are used, because the table path is
			// fixed. An unrecognised suffix leaves column 0, which is the key column itself.
			switch (aFilename.Substring(aFilename.Length - 3))
			{
				case "eng": languageColumn = 2; break;
				case "fre": languageColumn = 3; break;
				case "ita": languageColumn = 4; break;
				case "ger": languageColumn = 5; break;
				case "spa": languageColumn = 6; break;
			}

			if (Evteto.Globals.m_saveData != null)
			{
				Evteto.Globals.m_saveData.m_options.m_language = aFilename.Substring(aFilename.Length - 3);
			}

			// skip header line
			string line = tsv.ReadLine();

			while ((line = tsv.ReadLine()) != null)
			{
				string[] columns = line.Split('\t');
				if (columns[0] == "IGNORE") continue;
				// Rows whose second column names some other platform are skipped. A repeated key
				// keeps the text from the last matching row.
				if (columns[1] == "ALL" ||
					columns[1] == "VITA" ||
					columns[1] == "PSM" ||
					columns[1] == "PC")
				{
					if (m_strings.ContainsKey(columns[0].ToLower()))
						m_strings[columns[0].ToLower()] = CSharpFormattedString(columns[languageColumn]);
					else
						m_strings.Add(columns[0].ToLower(), CSharpFormattedString(columns[languageColumn]));
				}
			}

		}

		public string FindString(string aHash)
		{
			if (m_strings.ContainsKey(aHash.ToLower()))
				return m_strings[aHash.ToLower()];
			else return s_unknown;
		}

		public int FindIndex(string aHash)
		{
			int index = 0;
			aHash = aHash.ToLower();
			// Positions follow the dictionary's enumeration order, which Values shares with Keys,
			// so an index found here can be passed to GetString. A result of -1 means the key was
			// not found.
			foreach (string s in m_strings.Keys)
			{
				if (s == aHash) return index;
				index++;
			}

			return -1;
		}

		public string GetString(int anIndex)
		{
			int index = 0;
			foreach (string s in m_strings.Values)
			{
				if (index++ == anIndex) return s;
			}

			return s_unknown;
		}
	}
}
