/*
 * Parsing is split between IniFile and this class. The constructor marks the section unknown and
 * calls the base class's Process, which drives ProcessLine. ProcessLine remembers the latest
 * header in m_section and writes each recognised key straight into StartConfig.s_render or
 * StartConfig.s_box2d.
 */
using System;
using System.Text.RegularExpressions;
using Sce.PlayStation.Core;

namespace Evteto.GameFiles
{
	/// <summary>
	/// Reads the start settings into StartConfig's statics when constructed. Keys are
	/// "key = value" lines under a [render] or [box2d] header; unknown keys are ignored.
	/// </summary>
	public class ConfigIniFile : IniFile
	{
		enum Section
		{
			UNKNOWN_SECTION,
			SECTION_RENDER,
			SECTION_BOX2D
		}

		/// <summary>
		/// The latest header seen; it starts unknown, so keys that come before any header are
		/// skipped.
		/// </summary>
		Section m_section;

		public ConfigIniFile(string aFilename) : base(aFilename)
		{
			m_section = Section.UNKNOWN_SECTION;
			Process();
		}

		protected override void ProcessLine(string aLine)
		{
			if (aLine.StartsWith("["))
			{
				// Header names match whatever their case; any other header turns key reading off
				// until a known header follows.
				switch (GetTrimmedName(aLine).ToLower())
				{
				case "render":
					m_section = Section.SECTION_RENDER;
					break;
				case "box2d":
					m_section = Section.SECTION_BOX2D;
					break;
				default:
					m_section = Section.UNKNOWN_SECTION;
					break;
				}
				return;
			}

			// Splits on '=' and the spaces around it, so "width = 960" gives ["width", "960"]; a
			// line without '=' yields one part and is dropped.
			string[] split = Regex.Split(aLine.Trim(), "\\s*=\\s*");
			if (split.Length < 2)
			{
				return;
			}
			// Only gravity reads these parts: "gravity = 0, -10" gives csv ["0", "-10"] and the
			// vector (0, -10); the other keys parse split[1] whole.
			string[] csv = Regex.Split(split[1], "\\s*,\\s*");

			if (m_section == Section.SECTION_RENDER)
			{
				switch (split[0].ToLower())
				{
				case "width":
					StartConfig.s_render.m_width = Convert.ToInt32(split[1]);
					break;
				case "height":
					StartConfig.s_render.m_height = Convert.ToInt32(split[1]);
					break;
				case "spriteverts":
					StartConfig.s_render.m_spriteVerts = Convert.ToInt32(split[1]);
					break;
				}
			}
			else if (m_section == Section.SECTION_BOX2D)
			{
				switch (split[0].ToLower())
				{
				case "gravity":
					StartConfig.s_box2d.m_gravity = new Vector2(Convert.ToSingle(csv[0]), Convert.ToSingle(csv[1]));
					break;
				case "springfrequency":
					StartConfig.s_box2d.m_defaultSpringFrequency = Convert.ToSingle(split[1]);
					break;
				case "springdamping":
					StartConfig.s_box2d.m_defaultSpringDamping = Convert.ToSingle(split[1]);
					break;
				}
			}
		}
	}
}
