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
		public static TexturePage SysTexturePage()
		{
			throw new NotImplementedException();
		}

		public static class SysFont
		{
			public static Font Get()
			{
				throw new NotImplementedException();
			}
		}
	}
}
