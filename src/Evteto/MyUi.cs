using System;
using Render;
using Ui;

namespace Evteto
{
	/// <summary>
	/// UI helpers of the game: the top and bottom screen bands claimed by one user at a time,
	/// shared button widths, and HUD frames.
	/// </summary>
	public static class MyUi
	{
		/// <summary>
		/// Who holds a band of the screen; LOCK_NONE releases it.
		/// </summary>
		public enum ScreenClaim
		{
			LOCK_NONE,
			TOP_BANNER,
			TOP_PERFECT,
			BOT_SCREEN,
		}

		public static bool LockTop(ScreenClaim aClaim)
		{
			throw new NotImplementedException();
		}

		public static bool LockBot(ScreenClaim aClaim)
		{
			throw new NotImplementedException();
		}

		public static void ButtonAlign(UiObject aRoot, string[] aButtonList, uint aCount)
		{
			throw new NotImplementedException();
		}

		public static TexturePage.Frame GetBananaFrame(int anIndex)
		{
			throw new NotImplementedException();
		}

		public static TexturePage.Frame GetFlowerFrame(int aFlower, int aTick)
		{
			throw new NotImplementedException();
		}
	}
}
