using System;

namespace Render
{
	/// <summary>
	/// The game's bitmap font: glyph frames described by an ini file, on a png or on an existing
	/// texture page. UiString draws with it.
	/// </summary>
	public class Font
	{
		public static void EngineCreation()
		{
			throw new NotImplementedException();
		}

		public static void EngineReset()
		{
			throw new NotImplementedException();
		}

		public static Font Load(string anIniName, string aPngName)
		{
			throw new NotImplementedException();
		}

		public static Font Load(string anIniName, ref TexturePage aPage)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Native height of the glyphs in pixels; a layout's font size is divided by it.
		/// </summary>
		public int GetPixelHeight()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Pixels added (times the scale) to a text's y position.
		/// </summary>
		public int GetPixelOffset()
		{
			throw new NotImplementedException();
		}
	}
}
