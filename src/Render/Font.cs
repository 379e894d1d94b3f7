using System;
using System.Collections.Generic;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Evteto;

namespace Render
{
	/// <summary>
	/// The game's bitmap font: glyph frames described by an ini file, on a png or on an existing
	/// texture page. UiString draws with it.
	/// The ini has one "[font]" header, then one line per glyph, read with Ini.Load:
	/// "charCode = x, y, w, h, offX, offY, plate, advance, lineHeight". The char code is decimal;
	/// the offset places the glyph's top-left relative to the pen at the top of the line; advance
	/// and line height come through Ini.Load's original-size slots and stay in the frame's
	/// m_origSize (X advance, Y line height).
	/// </summary>
	public class Font
	{
		private Dictionary<int, TexturePage.Frame> m_glyphs = new Dictionary<int, TexturePage.Frame>();
		private PSMTexture m_texture;
		private int m_pixelHeight;
		private float m_defaultAdvance;

		public static void EngineCreation()
		{
		}

		public static void EngineReset()
		{
		}

		/// <summary>
		/// Glyphs on their own png; the plate field is 0.
		/// </summary>
		public static Font Load(string anIniName, string aPngName)
		{
			PSMTexture[] textures = new PSMTexture[1];
			textures[0] = AllocationTracker.LoadTexture("/Application/Resources/" + aPngName, PixelFormat.Rgba);

			Font font = new Font();
			font.Build(anIniName, textures);
			return font;
		}

		/// <summary>
		/// Glyphs on the plates of a page already loaded; the plate field picks the page texture.
		/// </summary>
		public static Font Load(string anIniName, ref TexturePage aPage)
		{
			Font font = new Font();
			font.Build(anIniName, aPage.m_textures);
			return font;
		}

		private void Build(string anIniName, PSMTexture[] someTextures)
		{
			Ini.Load ini = new Ini.Load(anIniName);
			ini.Process();

			m_texture = someTextures[0];
			m_pixelHeight = 0;
			for (int loop = 0; loop < ini.m_numLines; loop++)
			{
				Ini.Line line = ini.GetLine(loop);
				PSMTexture texture = someTextures[line.m_plate];

				TexturePage.Frame glyph = new TexturePage.Frame();
				glyph.m_name = line.m_name;
				glyph.m_texture = texture;
				glyph.m_uv0 = new Vector2((float)line.m_pos_x / texture.Width, (float)line.m_pos_y / texture.Height);
				glyph.m_uv1 = new Vector2((float)(line.m_pos_x + line.m_size_x) / texture.Width, (float)(line.m_pos_y + line.m_size_y) / texture.Height);
				glyph.m_offset = line.m_offset;
				glyph.m_size = new Vector2((float)line.m_size_x, (float)line.m_size_y);
				glyph.m_origSize = new Vector2((float)line.m_origSize_x, (float)line.m_origSize_y);
				m_glyphs[Convert.ToInt32(line.m_name.Trim())] = glyph;

				m_pixelHeight = Math.Max(m_pixelHeight, line.m_origSize_y);
			}

			// A character with no glyph takes the room of a '?', or else of a space.
			m_defaultAdvance = 0.0f;
			TexturePage.Frame fallback;
			if (m_glyphs.TryGetValue('?', out fallback) || m_glyphs.TryGetValue(' ', out fallback))
			{
				m_defaultAdvance = fallback.m_origSize.X;
			}
		}

		/// <summary>
		/// Null when the font has no glyph for the character.
		/// </summary>
		public TexturePage.Frame GetGlyph(char aChar)
		{
			TexturePage.Frame glyph;
			if (m_glyphs.TryGetValue(aChar, out glyph))
			{
				return glyph;
			}
			return null;
		}

		/// <summary>
		/// Pen movement in font pixels after the character.
		/// </summary>
		public float GetAdvance(char aChar)
		{
			TexturePage.Frame glyph = GetGlyph(aChar);
			return (glyph != null) ? glyph.m_origSize.X : m_defaultAdvance;
		}

		/// <summary>
		/// The texture of the first glyph line (the png, or plate 0 of the page).
		/// </summary>
		public PSMTexture GetTexture()
		{
			return m_texture;
		}

		/// <summary>
		/// Native height of the glyphs in pixels; a layout's font size is divided by it.
		/// </summary>
		public int GetPixelHeight()
		{
			return m_pixelHeight;
		}

		/// <summary>
		/// Pixels added (times the scale) to a text's y position. Glyph offsets are already from
		/// the top of the line, so there is none.
		/// </summary>
		public int GetPixelOffset()
		{
			return 0;
		}
	}
}
