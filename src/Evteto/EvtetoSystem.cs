using System;
using Render;

namespace Evteto
{
	/// <summary>
	/// System resources shared by the notification popups and the "pop" boxes: the system
	/// texture page (frames "circle" and "pop0".."pop8") and the system font.
	/// </summary>
	public static class EvtetoSystem
	{
		private static TexturePage s_texturePage = null;

		/// <summary>
		/// "syspage" in the UI folder ("ui/syspage"), loaded on first use.
		/// </summary>
		public static TexturePage SysTexturePage()
		{
			if (s_texturePage == null)
			{
				s_texturePage = Globals.LoadTexturePage(Globals.m_folders[Globals.FOLDER_UI] + "/syspage");
			}
			return s_texturePage;
		}

		public static class SysFont
		{
			public static Font Get()
			{
				return Globals.m_systemFont;
			}
		}
	}
}
