/*
 * Drives the shop screen "Pause" through TestGame. Each test boots to a fresh save on the main
 * menu and sets the cash. It opens the shop from a caller's "shop" button and presses item or pack
 * buttons by name. It then checks what Pressed returns and what the save holds. OpenShopFrom and
 * CloseShop bracket the tests so the next one finds the shop gone and the caller taking input.
 * Values are read after Boot because Boot replaces the save.
 */
using System;
using Evteto;
using Xunit;

namespace Evteto.Tests
{
	/// <summary>
	/// The shop ("Pause"), opened by a screen's "shop" button: items cost nanas, the packs sold
	/// for real money are never paid, and back returns to the caller with the save written.
	/// </summary>
	public class ShopTests
	{
		[Fact]
		public void BuyingAnItemTakesItsPriceAddsItsRefillAndIsSavedOnBack()
		{
			TestGame.Boot();
			const int ITEM = SaveData.IAP_ITEM_SHIELD;
			uint lPrice = ShopScreen.s_itemPrice[ITEM];
			uint lCount = Globals.m_saveData.m_purchases.GetItemCount(ITEM);
			// Cash is the price plus 7, so a purchase must leave exactly 7: with a price of 100,
			// 107 becomes 7.
			Globals.m_saveData.m_cash.m_current = lPrice + 7;

			// Options is the caller here, so returning to a screen other than the main menu is
			// covered.
			UiScreen.Activate("Options");
			TestGame.RunUntilProcess("Options");
			UiScreen lOptions = UiScreen.GetScreen("Options");
			UiScreen lShop = OpenShopFrom(lOptions);

			// A successful press returns PRESSED_PURCHASE, and the cash and item count change at
			// once, before any frame runs.
			Assert.Equal(UiScreen.PRESSED_PURCHASE, lShop.Pressed("item02", null));
			Assert.Equal(7, Globals.m_saveData.m_cash.m_current);
			Assert.Equal(lCount + IAP.s_iapShopRefill[ITEM], Globals.m_saveData.m_purchases.GetItemCount(ITEM));

			// The caller stands still under the shop and runs again once back is pressed.
			float lTime = lOptions.GetStateTime();
			// With the shop on top, a frame must leave the caller's state time unchanged.
			TestGame.RunFrame();
			Assert.Equal(lTime, lOptions.GetStateTime());
			lShop.Pressed("back", null);
			TestGame.RunFrame();
			Assert.True(lOptions.GetStateTime() > lTime);
			Assert.Equal(UiScreen.STATE_DEACTIVATE, lShop.GetState());

			// Load reads the file back, so matching values prove that back wrote the save.
			SaveData.Game.Load();
			Assert.Equal(7, Globals.m_saveData.m_cash.m_current);
			Assert.Equal(lCount + IAP.s_iapShopRefill[ITEM], Globals.m_saveData.m_purchases.GetItemCount(ITEM));

			UiScreen.Activate("MainMenu");
			TestGame.RunUntilProcess("MainMenu");
		}

		[Fact]
		public void BuyingWithTooFewNanasChangesNothing()
		{
			TestGame.Boot();
			const int ITEM = SaveData.IAP_ITEM_BUG_REPELLENT;
			uint lCount = Globals.m_saveData.m_purchases.GetItemCount(ITEM);
			// One nana short of the price: the press must return PRESSED_NO and leave both cash
			// and count untouched.
			Globals.m_saveData.m_cash.m_current = ShopScreen.s_itemPrice[ITEM] - 1;
			UiScreen lShop = OpenShopFrom(UiScreen.GetScreen("MainMenu"));

			Assert.Equal(UiScreen.PRESSED_NO, lShop.Pressed("item07", null));
			Assert.Equal(ShopScreen.s_itemPrice[ITEM] - 1, Globals.m_saveData.m_cash.m_current);
			Assert.Equal(lCount, Globals.m_saveData.m_purchases.GetItemCount(ITEM));

			CloseShop(lShop, "MainMenu");
		}

		[Fact]
		public void ARealMoneyPackShowsTheErrorAndGrantsNothing()
		{
			TestGame.Boot();
			SaveData.Game lSave = Globals.m_saveData;
			long lCash = lSave.m_cash.m_current;
			long lPurchased = lSave.m_cash.m_purchased;
			uint lCostumes = lSave.m_purchases.CostumesPurchased;
			uint lFlags = lSave.m_purchases.ItemsEquipped;
			int lClassic = lSave.NumUnlockedClassic();
			int lChallenge = lSave.NumUnlockedChallenge();
			UiScreen lShop = OpenShopFrom(UiScreen.GetScreen("MainMenu"));

			for (int i = 0; i < Cash.NUM_PURCHASES_AVAILABLE; i++)
			{
				// The write index is read before each press, so the slot that press fills can be
				// checked for the error lines.
				int lSlot = System.Notification.s_notifyWrite;
				// Pack buttons are named "pack00", "pack01" and so on, from the two-digit format.
				Assert.Equal(UiScreen.PRESSED_PURCHASE, lShop.Pressed("pack" + i.ToString("00"), null));
				Assert.Equal(Cash.s_shopErrorTitle, System.Notification.s_notifyQueue[lSlot].m_line1);
				Assert.Equal(Cash.s_shopErrorInfo, System.Notification.s_notifyQueue[lSlot].m_line2);
			}
			// The popup takes the queue once an earlier message's half-second gap has passed.
			System.Diagnostics.Stopwatch lWait = System.Diagnostics.Stopwatch.StartNew();
			// Frames run until the popup shows, capped at five seconds of wall time, so a popup
			// that never appears fails the assertion below instead of hanging.
			do
			{
				TestGame.RunFrame();
			}
			while (!System.Notification.s_notifyPopup.IsActive() && lWait.Elapsed.TotalSeconds < 5.0);
			Assert.True(System.Notification.s_notifyPopup.IsActive());

			// No purchase result is waiting, and every cash, costume, item and unlock value
			// matches its snapshot.
			Assert.False(Cash.HavePurchaseResult());
			Assert.Equal(lCash, lSave.m_cash.m_current);
			Assert.Equal(lPurchased, lSave.m_cash.m_purchased);
			Assert.Equal(lCostumes, lSave.m_purchases.CostumesPurchased);
			Assert.Equal(lFlags, lSave.m_purchases.ItemsEquipped);
			Assert.Equal(lClassic, lSave.NumUnlockedClassic());
			Assert.Equal(lChallenge, lSave.NumUnlockedChallenge());

			CloseShop(lShop, "MainMenu");
		}

		/// <summary>
		/// Presses the caller's "shop" button and runs frames until the shop takes input.
		/// </summary>
		private static UiScreen OpenShopFrom(UiScreen aCaller)
		{
			// The shop then fades in over several frames before it reaches STATE_PROCESS.
			Assert.Equal(UiScreen.PRESSED_YES, aCaller.Pressed("shop", null));
			TestGame.RunUntilProcess("Pause");
			UiScreen lShop = UiScreen.GetScreen("Pause");
			Assert.Equal(UiScreen.STATE_PROCESS, lShop.GetState());
			return lShop;
		}

		private static void CloseShop(UiScreen aShop, string aCallerName)
		{
			aShop.Pressed("back", null);
			TestGame.RunUntilProcess(aCallerName);
			// After the caller takes input again, up to MAX_FRAMES more frames run until the shop
			// reaches STATE_NOWT, so the next test doesn't find it still closing.
			for (int i = 0; i < TestGame.MAX_FRAMES && aShop.GetState() != UiScreen.STATE_NOWT; i++)
			{
				TestGame.RunFrame();
			}
		}
	}
}
