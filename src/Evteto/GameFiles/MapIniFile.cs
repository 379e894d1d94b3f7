/*
 * Parses a map ini file into one shared Config record and an array of Entry records, one per
 * non-config section. ProcessLine overrides the IniFile hook and routes each line: a bracketed
 * header picks the section, and each key = value line fills either m_config or the entry made by
 * the latest header. The constructor sizes the entry array from the section count and sets
 * defaults before any line is read. A "[config]" header then lowers m_numEntries by one, so the
 * count covers only tier and background sections. Background.SetBBox later reads an entry's clip
 * rectangle as a box corner plus size.
 */
using System;
using System.Text.RegularExpressions;
using Sce.PlayStation.Core;

namespace Evteto.GameFiles
{
	public class MapIniFile : IniFile
	{
		public struct Config
		{
			public string m_audioEnv;
			public float m_fogNearPercent;
			public float m_fogFarPercent;
			public float m_fogNearDistance;
			public float m_fogFarDistance;
			public uint m_fogColour;
			public uint m_objectColour;
			public uint m_backgroundColour;
			public bool m_fogBackgroundFlag;
		};

		public class Entry
		{
			public Type m_type;
			public Type m_scroll;
			public string m_name;
			
			public Vector3 m_position;
			public Vector3 m_size;
			
			public Vector2 m_rectPos;
			public Vector2 m_rectSize;
			public uint m_remixFlag;
			public uint m_challengeMask;
			public bool m_flipTierX;
			public bool m_hasRect;

			public string m_filename;
		};
		
		public Config	m_config;
		public Section	m_section;

		protected void ProcessSection(string aLine)
		{
			// The config section only switches the mode, so its keys write to m_config and never
			// to m_entries.
			if (aLine.StartsWith("[config]"))
			{
				m_section = Section.SECTION_CONFIG;
				m_numEntries--;		// Don't want to count the config section as an entry
				return;				// No store info yet
			}
			
			// Any other header starts a new entry. Its name is the whole header line, brackets
			// included, and its challenge mask defaults to all sixteen low bits set until a
			// Challenge key overrides it.
			m_section = Section.SECTION_TIER;
			m_entryIndex++;
			Entry entry = new Entry();
			entry.m_name = aLine;
			entry.m_challengeMask = 0XFFFF;
			m_entries[m_entryIndex] = entry;
		}

		protected override void ProcessLine(string aLine)
		{
			if (aLine.StartsWith("["))
			{
				ProcessSection(aLine);
				return;
			}
			
			// The key is split[0] and the value is split[1]. A comma list in the value is split
			// again, so "Size = 1, 2 , 3" gives csv of "1", "2" and "3".
			string[] split = Regex.Split(aLine, @"\s*=\s*");
			string[] csv = Regex.Split(split[1], @"\s*,\s*");
			
			if (m_section == Section.SECTION_CONFIG)
			{
				switch (split[0])
				{
				case "Audio":
					m_config.m_audioEnv = split[1];
					break;

				case "FogRange":
					m_config.m_fogNearDistance = Convert.ToSingle(csv[0]);
					m_config.m_fogFarDistance = Convert.ToSingle(csv[1]);
					break;

				case "FogPercent":
					m_config.m_fogNearPercent = Convert.ToSingle(csv[0]);
					m_config.m_fogFarPercent = Convert.ToSingle(csv[1]);
					break;

				case "FogColor":
					// Each channel is parsed as a float, then cast to uint, so 128.6 becomes 128.
					// Alpha is always fixed at 255.
					m_config.m_fogColour = Utils.MAKE_RGBA((uint)Convert.ToSingle(csv[0]),(uint)Convert.ToSingle(csv[1]),(uint)Convert.ToSingle(csv[2]),255);
					break;

				case "ObjectColor":
					m_config.m_objectColour = Utils.MAKE_RGBA((uint)Convert.ToSingle(csv[0]),(uint)Convert.ToSingle(csv[1]),(uint)Convert.ToSingle(csv[2]),255);
					break;

				case "BackgroundColor":
					m_config.m_backgroundColour = Utils.MAKE_RGBA((uint)Convert.ToSingle(csv[0]),(uint)Convert.ToSingle(csv[1]),(uint)Convert.ToSingle(csv[2]),255);
					break;

				case "FogBackground":
					m_config.m_fogBackgroundFlag = Convert.ToBoolean(split[1]);
					break;
				}
				return;
			}
			
			// Config keys are handled above, so only a tier or background section's keys reach
			// the current entry.
			Entry entry = m_entries[m_entryIndex];
			switch (split[0])
			{
				case "Type":
					entry.m_type = GetType(split[1]);
					break;
				
				case "Position":
					entry.m_position.X = Convert.ToSingle(csv[0]);
					entry.m_position.Y = Convert.ToSingle(csv[1]);
					entry.m_position.Z = Convert.ToSingle(csv[2]);
					break;
				
				case "Source":
					entry.m_filename = Convert.ToString(split[1]);
					break;

				case "Remix":
					entry.m_remixFlag = Convert.ToUInt32(split[1]);
					break;

				case "Challenge":
					entry.m_challengeMask = Convert.ToUInt32(split[1]);
					break;

				case "ScrollRatio":
					entry.m_scroll = GetType(split[1]);
					break;
				
				case "Size":
					entry.m_size.X = Convert.ToSingle(csv[0]);
					entry.m_size.Y = Convert.ToSingle(csv[1]);
					entry.m_size.Z = Convert.ToSingle(csv[2]);
					break;

				case "FlipX":
					entry.m_flipTierX = Convert.ToBoolean(split[1]);
					break;

				case "ClipRect":
					// csv[1] is skipped, and csv[2] is negated to become Y. The pair is then moved
					// back by half the size, so a centre becomes the min corner. For example, "10,
					// 0, 20, 8, 4" gives pos (6, -22) and size (8, 4).
					entry.m_rectPos.X = Convert.ToSingle(csv[0]);
					entry.m_rectPos.Y = -Convert.ToSingle(csv[2]);
					entry.m_rectSize.X = Convert.ToSingle(csv[3]);
					entry.m_rectSize.Y = Convert.ToSingle(csv[4]);
					entry.m_rectPos.X -= entry.m_rectSize.X * 0.5f;
					entry.m_rectPos.Y -= entry.m_rectSize.Y * 0.5f;
					entry.m_hasRect = true;
					break;
			}
			
			
		}

		public enum Section
		{
			UNKNOWN_SECTION = 0,
			SECTION_CONFIG,
			SECTION_TIER,
		}

		public enum Type
		{
			UNKNOWN_TYPE = 0,
			TYPE_TIER,
			TYPE_BACKGROUND,
		}
		
		public int		m_numEntries;
		public Entry[]	m_entries;
		public int		m_entryIndex;
		
		public MapIniFile(string aFilename) : base(aFilename)
		{
			m_section = Section.UNKNOWN_SECTION;
			// The section count includes any config section, so the array can hold one slot more
			// than m_numEntries ends up counting.
			m_numEntries = GetSectionCount();
			m_entries = new Entry[m_numEntries];
			// Starting at -1 lets the first entry header advance the index to slot 0.
			m_entryIndex = -1;

			m_config.m_audioEnv = null;
			m_config.m_fogNearPercent = 0.0f;
			m_config.m_fogFarPercent = 0.0f;
			m_config.m_fogNearDistance = 0.0f;
			// These defaults are kept for any key the file's config section leaves out.
			m_config.m_fogFarDistance = 100.0f;
			m_config.m_fogColour = Utils.MAKE_RGBA(0xFF,0xFF,0xFF,0xFF);
			m_config.m_objectColour = Utils.MAKE_RGBA(0xFF,0xFF,0xFF,0xFF);
			m_config.m_backgroundColour = Utils.MAKE_RGBA(0xFF,0xFF,0xFF,0xFF);
			m_config.m_fogBackgroundFlag = false;
		}
		
		public int GetNumEntries()
		{
			return m_numEntries;
		}
		
		public Entry GetEntry(int anIndex)
		{
			return m_entries[anIndex];
		}
		
		public static Type GetType(string aString)
		{
			// The match ignores case, and any other word maps to UNKNOWN_TYPE.
			if (aString.ToLower().Equals("tier"))
				return Type.TYPE_TIER;

			if (aString.ToLower().Equals("background"))
				return Type.TYPE_BACKGROUND;

			return Type.UNKNOWN_TYPE;
		}

		public bool ShouldBackgroundFog()
		{
			return m_config.m_fogBackgroundFlag;
		}

		public uint GetFogColour()
		{
			return m_config.m_fogColour;
		}

		public uint GetObjectColour()
		{
			return m_config.m_objectColour;
		}

		public uint GetBackgroundColour()
		{
			return m_config.m_backgroundColour;
		}

		public float GetNearFogPercent()
		{
			return m_config.m_fogNearPercent;
		}

		public float GetFarFogPercent()
		{
			return m_config.m_fogFarPercent;
		}

		public float GetNearFogDistance()
		{
			return m_config.m_fogNearDistance;
		}

		public float GetFarFogDistance()
		{
			return m_config.m_fogFarDistance;
		}

		public string GetAudioEnv()
		{
			return m_config.m_audioEnv;
		}

		public void UpdateRemix(ushort someClearFlags, ushort someSetFlags)
		{
			for (int i = 0; i < m_numEntries; i++)
			{
				// Clearing runs before setting, so a bit present in both masks ends up set. For
				// example, 0110 with clear 0100 and set 0001 gives 0011.
				m_entries[i].m_remixFlag &= ~(uint)someClearFlags;
				m_entries[i].m_remixFlag |= someSetFlags;
			}
		}
	}
}
