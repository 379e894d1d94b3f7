/*
 * Parses a comma-separated mesh file into Entry records, one per data line, in an array sized up
 * front from the base class's line count. A bracketed section line rewinds the fill position to 0,
 * and lookups only see slots filled since then.
 */
using System;
using System.Text.RegularExpressions;
using Sce.PlayStation.Core;

namespace Evteto.GameFiles
{
	public class MeshIniFile : IniFile
	{
		public struct Entry
		{
			public string m_hash;

			public MeshIniFile.MeshTypeEnum m_meshType;

			public int m_numVerts;

			public Vector2[] m_verts;
		}

		public enum MeshTypeEnum
		{
			MESH_TYPE_ORIGINAL,
			MESH_TYPE_ALPHA,
			MESH_TYPE_SOLID
		}

		private int m_numEntries;

		private int m_entryIndex;

		private MeshIniFile.Entry[] m_entryList;

		public MeshIniFile(string aFilename) : base(aFilename)
		{
			m_numEntries = GetLineCount();
			if (m_numEntries > 0)
			{
				m_entryList = new MeshIniFile.Entry[m_numEntries];
			}
			else
			{
				m_entryList = null;
			}
			m_entryIndex = 0;
		}

		public int FindFrame(string aFrameName)
		{
			// Linear search where the first match wins; it only checks slots below m_entryIndex,
			// so older leftovers past that point are never returned.
			for (int i = 0; i < m_entryIndex; i++)
			{
				if (m_entryList[i].m_hash == aFrameName)
				{
					return i;
				}
			}
			return -1;
		}

		public int FindNextFrame(int aStartIndex, string aFrameName)
		{
			int nextIndex = aStartIndex + 1;
			// Only the slot right after aStartIndex is checked, so a caller walks a run of
			// consecutive matching hashes one step at a time until -1.
			if (nextIndex < m_entryIndex && m_entryList[nextIndex].m_hash == aFrameName)
			{
				return nextIndex;
			}
			return -1;
		}

		public int GetNumEntries()
		{
			return m_entryIndex;
		}

		public MeshIniFile.Entry GetEntry(int anIndex)
		{
			return m_entryList[anIndex];
		}

		protected void ProcessSection(string aLine)
		{
			// Rewinding to 0 makes later data lines overwrite from the first slot.
			m_entryIndex = 0;
		}

		protected override void ProcessLine(string aLine)
		{
			if (aLine.StartsWith("["))
			{
				ProcessSection(aLine);
				return;
			}
			string[] values = Regex.Split(aLine, "\\s*,\\s*");
			int numValues = values.Length;
			// A trailing comma leaves an empty last field, which is not counted.
			if (numValues >= 1 && string.IsNullOrEmpty(values[numValues - 1]))
			{
				numValues--;
			}
			MeshIniFile.MeshTypeEnum meshType = MeshIniFile.MeshTypeEnum.MESH_TYPE_ORIGINAL;
			// Two values per vertex, rounded up: 5 counted values give (5+1)>>1 = 3 vertices, and
			// 4 give 2.
			int numVerts = numValues + 1 >> 1;
			MeshIniFile.Entry entry = new MeshIniFile.Entry
			{
				m_verts = new Vector2[numVerts],
				m_numVerts = numVerts,
				m_meshType = meshType
			};
			m_entryList[m_entryIndex] = entry;
			m_entryIndex++;
		}

		protected override void ProcessEnded()
		{
		}
	}
}
