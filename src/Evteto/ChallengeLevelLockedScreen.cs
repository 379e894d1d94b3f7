/*
 * Shows the popup for a locked challenge level: it fills in the level title, the medals collected
 * against the number required, and the unlock price, then animates in and out through the base
 * screen's states. Update runs the handler for the current state and then UpdatePurchase on every
 * frame, whatever the state. Pressing buy starts a store purchase and shows a modal popup. While
 * m_purchaseStarted is set, Pressed ignores every button. UpdatePurchase closes the popup and
 * resumes the challenge level select once a result arrives or ten seconds of update time pass.
 */
using System;

namespace Evteto
{
	public class ChallengeLevelLockedScreen : UiScreen
	{
		Ui.Popup m_purchasePopup = new Ui.Popup();
		bool	m_purchaseStarted;
		/// <summary>
		/// Seconds since the purchase began. It is forced to 10 when a result arrives, so the next
		/// check closes the popup.
		/// </summary>
		float	m_purchaseTime;

		public ChallengeLevelLockedScreen() : base("MenuChallengeLevelLockedPopup")
		{	
			SetLevel();
			m_purchaseStarted = false;
			m_purchaseTime = 0f;
		}

		public override void DoRender()
		{
			base.DoRender();

			if(m_purchasePopup.IsActive())
			{
				m_purchasePopup.DoRender();
			}
		}
	
		public override void Update()
		{
			base.Update();
		
			switch(GetState())
			{
				case STATE_ACTIVATE: UpdateStateActivate();		break;
				case STATE_DEACTIVATE: UpdateStateDeactivate();	break;
				case STATE_PROCESS: UpdateStateProcess();		break;				
			}
			UpdatePurchase();
		}
		

		void UpdateStateActivate()
		{
			if(IsFirstUpdate())
			{
				// The play button is enabled only when the debug flag is set; otherwise the locked
				// level can only be bought.
				m_uiObjects[0].Enable("play",Globals.m_debugScreenLocked);
				// Refilled on each activation so the text matches the world and level currently in
				// Globals.m_playData, not the ones present at construction.
				SetLevel();
			}
			// Eases in at four times the state time: at 0.1, t is 0.4. From 0.25 on, t is clamped
			// to 1, a sound plays and the screen moves to STATE_PROCESS.
			float t = Math.Min(GetStateTime()*4f,1f);
			m_uiObjects[0].Dispatch("actv",new Ui.MessageParam(t), true);
			if(t >= 1.0f)
			{
				AudioData.PlayEffect(AudioData.Common.m_buttonYes,false);
				SetState(STATE_PROCESS);
			}
		}
		void UpdateStateDeactivate()
		{
			float t = Math.Min(GetStateTime()*4f,1f);
			// Mirrors activation by sending 1 - t, so the screen fades out over the same span
			// before going idle.
			m_uiObjects[0].Dispatch("actv",new Ui.MessageParam(1.0f-t), true);
			if(t >= 1.0f)
			{	
				SetState(STATE_NOWT);
			}
		}
		void UpdateStateProcess()
		{
		}
		
		public override int Pressed(string aName, Ui.UiObject aUiObject)
		{
			// While a purchase is pending, every press falls through to PRESSED_NOWT.
			if(m_purchaseStarted == false)
			{
				switch(aName)
				{
				case "cancel":
					UiScreen.Resume("LevelSelectChallenge");
					return PRESSED_NO; //2 for go to back

				case "play":
					Globals.m_playData.SetChallengeMode(PlayData.INVALID_CHALLENGE);
					Fade.Global().FadeDown(0.5f,0,0f,1f);	
					Globals.m_frontendAppState.StartLoadingScreen();
					return PRESSED_YES;
					
				case "buy":
					StartPurchase();
					return PRESSED_PURCHASE;
				}
			}
			
			return PRESSED_NOWT;
		}
		
		void SetLevel()
		{
			var gLevel = Globals.m_gameData.m_worlds[Globals.m_playData.m_world].m_levels[Globals.m_playData.m_level];
			//----------
			//set title
			string t = (Globals.m_playData.m_level+1)+"."+Globals.m_langDatabase.FindString(gLevel.m_titleString);
			m_uiObjects[0].CopyString("title",t);
			
			//----------
			//set required 
			//	get sequence
			uint gLevelsReq = gLevel.m_gemsRequired;
			// The single-medallion text is used only when nothing is collected and at most one is
			// required. For example, 2 collected of 5 formats the X_OF_Y string with 2 and 5.
			uint gGemsColl = Globals.m_saveData.MedalsCollected();
			//	check for singular or plural text
			if(gGemsColl != 0 || gLevelsReq > 1)
			{
				t = string.Format(Globals.m_langDatabase.FindString("LOCKED_X_OF_Y_MEDALLIONS"),gGemsColl,gLevelsReq);
			}
			else
			{					
				t = Globals.m_langDatabase.FindString("LOCKED_SINGLE_MEDALLION");
			}
			m_uiObjects[0].CopyString("required1",t);
			
			//----------
			//set collect 
			//	get sequence
			uint gLevelsToGo = gLevelsReq - gGemsColl;
			
			//	check for singular or plural text
			if(gLevelsToGo > 1)
			{
				// A shortfall above 1 uses the plural key. A shortfall of 1 or 0 uses the single
				// key, still formatted with the number.
				t = string.Format(Globals.m_langDatabase.FindString("LOCKED_X_MEDALLIONS_TO_UNLOCK"),gLevelsToGo);
			}
			else
			{					
				t = string.Format(Globals.m_langDatabase.FindString("LOCKED_1_MEDALLION_TO_UNLOCK"),gLevelsToGo);
			}
			m_uiObjects[0].CopyString("collect",t);
						
			//refresh now
			m_uiObjects[0].Dispatch("refr",new Ui.MessageParam(0xbbc1bbc2), false);
			
			// The price shown is for the same unlock-levels product that StartPurchase buys.
			m_uiObjects[0].SetString("cost",Cash.PurchaseCost(Cash.PURCHASE_UNLOCK_LEVELS));
		}
		
		void UpdatePurchase()
		{
			// A result ends the wait early by pushing the timer to the threshold checked below.
			if(Cash.HavePurchaseResult())
			{
				Cash.ClearPurchaseResult();
				m_purchaseTime = 10.0f;	//10 seconds getting notified
			}
			
			if(m_purchaseStarted)
			{
				m_purchaseTime += (float)App.Manager.GetUpdateTime();
				if(m_purchaseTime >= 10)
				{
					m_purchasePopup.Hide();
					m_purchaseStarted = false;
					m_purchaseTime = 0;
					UiScreen.Resume("LevelSelectChallenge");
				}
			}
			m_purchasePopup.Update();
		}		
		
		void StartPurchase()
		{
			// On failure no popup appears and m_purchaseStarted stays false, so the buttons keep
			// working.
			if(Cash.PurchaseStart(Cash.PURCHASE_UNLOCK_LEVELS))
			{
				AudioData.PlayEffect(AudioData.Common.m_buttonSwipe, false);
				m_purchasePopup.Show(Globals.m_langDatabase.FindString("SHOP_MAKE_PURCHASE"), null, 160f);
				m_purchasePopup.SetBgCol(Utils.MAKE_RGBA(0, 0, 0, 192));
				
				m_purchaseStarted = true;
				m_purchaseTime = 0f;
			}
			else {
				Cash.DisplayPurchaseError();
			}
		}
	};
}
