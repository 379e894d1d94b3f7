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

		private static ScreenClaim s_lockTop = ScreenClaim.LOCK_NONE;
		private static ScreenClaim s_lockBot = ScreenClaim.LOCK_NONE;

		/// <summary>
		/// Claims the top band for aClaim; true when it was free or already aClaim's. LOCK_NONE
		/// frees it (Cash.Update does so each frame).
		/// </summary>
		public static bool LockTop(ScreenClaim aClaim)
		{
			return Lock(ref s_lockTop, aClaim);
		}

		public static bool LockBot(ScreenClaim aClaim)
		{
			return Lock(ref s_lockBot, aClaim);
		}

		private static bool Lock(ref ScreenClaim aBand, ScreenClaim aClaim)
		{
			if (aClaim == ScreenClaim.LOCK_NONE || aBand == ScreenClaim.LOCK_NONE || aBand == aClaim)
			{
				aBand = aClaim;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gives the named button children of aRoot the width of the widest "background" among
		/// them, through the buttons' "setw" message.
		/// </summary>
		public static void ButtonAlign(UiObject aRoot, string[] aButtonList, uint aCount)
		{
			float lWidth = 0.0f;
			for (uint i = 0; i < aCount; i++)
			{
				UiObject lButton = aRoot.FindChild(aButtonList[i]);
				if (lButton != null)
				{
					UiObject.Component lBackground = lButton.FindComponent("background");
					if (lBackground != null)
					{
						lWidth = Math.Max(lWidth, lBackground.m_currentRect.m_max.X);
					}
				}
			}

			for (uint i = 0; i < aCount; i++)
			{
				UiObject lButton = aRoot.FindChild(aButtonList[i]);
				if (lButton != null)
				{
					lButton.Dispatch("setw", new MessageParam(lWidth));
				}
			}
		}

		/// <summary>
		/// Frame "hud_banana&lt;anIndex&gt;" of the in-game UI page.
		/// </summary>
		public static TexturePage.Frame GetBananaFrame(int anIndex)
		{
			return Globals.m_uiPage.FindFrame("hud_banana" + anIndex.ToString());
		}

		/// <summary>
		/// Frame "hud_flower&lt;aFlower&gt;_&lt;aTick&gt;" of the in-game UI page: aFlower 0 to 3,
		/// aTick 0 to 16 as the flower opens.
		/// </summary>
		public static TexturePage.Frame GetFlowerFrame(int aFlower, int aTick)
		{
			return Globals.m_uiPage.FindFrame("hud_flower" + aFlower.ToString() + "_" + aTick.ToString());
		}
	}
}
