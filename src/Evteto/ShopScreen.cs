using System;
using Ui;

namespace Evteto
{
	/// <summary>
	/// The shop, registered as "Pause" and opened with UiScreen.Call over the screen that stays
	/// drawn beneath it. Items are bought with nanas, owned costumes are worn, and the packs sold
	/// for real money go to the store (Cash.PurchaseStart). Back returns to the caller.
	/// </summary>
	public class ShopScreen : UiScreen
	{
		/// <summary>
		/// Price in nanas of each item, in the order of IAP.s_iapItemIcon; a buy adds
		/// IAP.s_iapShopRefill of the item.
		/// </summary>
		public static uint[] s_itemPrice = new uint[]
		{
			20000,
			30000,
			25000,
			20000,
			30000,
			25000,
			30000,
			40000
		};

		private string m_nanasBuffer;

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public ShopScreen() : base("MenuShopScreen")
		{
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public override void Update()
		{
			base.Update();
			switch( GetState() )
			{
			case UiScreen.STATE_ACTIVATE:
				UpdateStateActivate();
				break;
			case UiScreen.STATE_DEACTIVATE:
				UpdateStateDeactivate();
				break;
			}
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void UpdateStateActivate()
		{
			if( IsFirstUpdate() )
			{
				// The save may have changed since the last visit (nanas collected, items used).
				SetItems();
				SetCostumes();
				SetPacks();
			}

			float alpha = Math.Min(GetStateTime()*4.0f, 1.0f);
			m_uiObjects[0].Dispatch( "actv", new MessageParam( alpha ), true );
			if( alpha >= 1.0f )
			{
				SetState(UiScreen.STATE_PROCESS);
			}
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void UpdateStateDeactivate()
		{
			float alpha = Math.Min(GetStateTime()*4.0f, 1.0f);
			m_uiObjects[0].Dispatch( "dact", new MessageParam( 1.0f-alpha ), true );
			if( alpha >= 1.0f )
			{
				SetState(UiScreen.STATE_NOWT);
			}
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public override int Pressed( string aName, UiObject aUiObject )
		{
			if( aName == "back" )
			{
				// The save is written as the shop closes, with everything bought in it.
				SaveData.Game.Save();
				UiScreen.Return();
				return UiScreen.PRESSED_NO;
			}

			for( int i = 0; i < SaveData.NUM_IAP_ITEMS; i++ )
			{
				if( aName == "item" + i.ToString("00") )
				{
					return BuyItem( i );
				}
			}

			for( int i = 0; i < SaveData.NUM_IAP_COSTUMES; i++ )
			{
				if( aName == "costume" + i.ToString("00") )
				{
					return EquipCostume( i );
				}
			}

			for( int i = 0; i < Cash.NUM_PURCHASES_AVAILABLE; i++ )
			{
				if( aName == "pack" + i.ToString("00") )
				{
					// The store answers at once; with no payment nothing is granted and the
					// error shows.
					if( Cash.PurchaseStart( i ) == false )
					{
						Cash.DisplayPurchaseError();
					}
					return UiScreen.PRESSED_PURCHASE;
				}
			}

			return UiScreen.PRESSED_NOWT;
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		/// <summary>
		/// Cash.LoseCash would take a balance short of the price down to zero, so the price is
		/// checked first and nothing is bought without enough nanas.
		/// </summary>
		int BuyItem( int anIndex )
		{
			uint price = s_itemPrice[anIndex];
			if( Globals.m_saveData.m_cash.GetCurrent() < price )
			{
				return UiScreen.PRESSED_NO;
			}

			Cash.LoseCash( price );
			Globals.m_saveData.m_purchases.PurchaseItem( anIndex, SaveData.GetIapRefill( anIndex ) );
			SetItems();
			return UiScreen.PRESSED_PURCHASE;
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		int EquipCostume( int anIndex )
		{
			if( Globals.m_saveData.m_purchases.HasPurchasedCostume( anIndex ) == false )
			{
				return UiScreen.PRESSED_NO;
			}

			Globals.m_saveData.m_purchases.SetCostumeEquipped( anIndex );
			SetCostumes();
			return UiScreen.PRESSED_YES;
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		/// <summary>
		/// The nanas held, and per item its icon, price and how many the save holds.
		/// </summary>
		void SetItems()
		{
			m_nanasBuffer = string.Format( Globals.m_langDatabase.FindString( "SHOP_NANAS" ), Globals.m_saveData.m_cash.GetCurrent() );
			m_uiObjects[0].SetString( "nanas", m_nanasBuffer );

			for( int i = 0; i < SaveData.NUM_IAP_ITEMS; i++ )
			{
				UiObject item = m_uiObjects[0].FindChild( "item" + i.ToString("00") );
				item.Dispatch( "fram", new MessageParam( SaveData.GetIapItemIcon( i ) ) );
				item.Dispatch( "lock", new MessageParam( 1u ) );
				item.Dispatch( "inve", new MessageParam( Globals.m_saveData.m_purchases.GetItemCount( i ) ) );
				m_uiObjects[0].CopyString( "price" + i.ToString("00"), s_itemPrice[i].ToString() );
			}
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		/// <summary>
		/// Lock state 0 shows the lock on a costume not owned, 2 highlights the one worn and 1
		/// shows the others plain; costumes have no count.
		/// </summary>
		void SetCostumes()
		{
			for( int i = 0; i < SaveData.NUM_IAP_COSTUMES; i++ )
			{
				uint lockState = 0;
				if( Globals.m_saveData.m_purchases.HasPurchasedCostume( i ) )
				{
					lockState = (Globals.m_saveData.m_purchases.GetCostumeEquipped() == i)? 2u : 1u;
				}

				UiObject costume = m_uiObjects[0].FindChild( "costume" + i.ToString("00") );
				costume.Dispatch( "fram", new MessageParam( SaveData.GetIapCostumeIcon( i ) ) );
				costume.Dispatch( "lock", new MessageParam( lockState ) );
				costume.Dispatch( "inve", new MessageParam( -1 ) );
			}
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void SetPacks()
		{
			for( int i = 0; i < Cash.NUM_PURCHASES_AVAILABLE; i++ )
			{
				WidgetShopNanasHandler.Config config = new WidgetShopNanasHandler.Config();
				config.m_title = Globals.m_langDatabase.FindString( Cash.PurchaseTitle( i ) );
				config.m_amount = Cash.PurchaseAmount( i );
				config.m_cost = Cash.PurchaseCost( i );
				m_uiObjects[0].FindChild( "pack" + i.ToString("00") ).Dispatch( "conf", new MessageParam( config ) );
			}
		}
	}
}
