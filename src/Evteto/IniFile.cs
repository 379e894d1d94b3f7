using System;
using System.IO;
using System.Text;
using Sce.PlayStation.Core;

namespace Evteto
{
	/// <summary>
	/// Base of the ini readers. The whole file is read in the constructor, so a subclass
	/// constructor can size its tables from GetSectionCount and GetLineCount before Process hands
	/// it the lines. Blank lines and lines starting with ';' are skipped; every other line, the
	/// '[section]' headers included, goes to ProcessLine in file order, then ProcessEnded runs.
	/// </summary>
	public abstract class IniFile
	{
		protected string m_filename;
		protected string m_fileString;

		/// <summary>
		/// Reads "/Application/Resources/" + aFilename. A missing file gives no lines.
		/// </summary>
		public IniFile(string aFilename)
		{
			m_filename = aFilename;
			m_fileString = "";

			string path = "/Application/Resources/" + aFilename;
			if (File.Exists(path))
			{
				m_fileString = File.ReadAllText(path);
			}
		}

		public IniFile(StringBuilder aFileContents)
		{
			m_filename = "";
			m_fileString = aFileContents.ToString();
		}

		public virtual void Process()
		{
			string[] lines = GetLines();
			for (int i = 0; i < lines.Length; i++)
			{
				if (!IsSkipped(lines[i]))
				{
					ProcessLine(lines[i]);
				}
			}

			ProcessEnded();
		}

		protected abstract void ProcessLine(string aLine);

		protected virtual void ProcessEnded()
		{
		}

		/// <summary>
		/// Number of '[section]' header lines.
		/// </summary>
		public int GetSectionCount()
		{
			int count = 0;
			string[] lines = GetLines();
			for (int i = 0; i < lines.Length; i++)
			{
				if (!IsSkipped(lines[i]) && lines[i].StartsWith("["))
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Number of lines that are neither skipped nor section headers.
		/// </summary>
		public int GetLineCount()
		{
			int count = 0;
			string[] lines = GetLines();
			for (int i = 0; i < lines.Length; i++)
			{
				if (!IsSkipped(lines[i]) && !lines[i].StartsWith("["))
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// "[name]" gives "name"; surrounding spaces go too.
		/// </summary>
		protected string GetTrimmedName(string aLine)
		{
			string name = aLine.Trim();
			if (name.StartsWith("["))
			{
				name = name.Substring(1);
			}
			if (name.EndsWith("]"))
			{
				name = name.Substring(0, name.Length - 1);
			}
			return name.Trim();
		}

		/// <summary>
		/// X, Y and Z from three values starting at aFirstIndex.
		/// </summary>
		protected void GetVector3(ref Vector3 aVector, string[] someValues, int aFirstIndex)
		{
			aVector.X = Convert.ToSingle(someValues[aFirstIndex]);
			aVector.Y = Convert.ToSingle(someValues[aFirstIndex + 1]);
			aVector.Z = Convert.ToSingle(someValues[aFirstIndex + 2]);
		}

		private string[] GetLines()
		{
			string[] lines = m_fileString.Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				lines[i] = lines[i].TrimEnd('\r');
			}
			return lines;
		}

		private static bool IsSkipped(string aLine)
		{
			return aLine.Trim().Length == 0 || aLine.StartsWith(";");
		}
	}
}
