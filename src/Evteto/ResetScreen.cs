/*
 * Lets the player choose to clear collected gems, collected medals or both. On the first
 * activation frame it checks whether each kind exists, clears both selections and builds the two
 * rows' text. The level00 and level01 buttons toggle a selection only when that row has something
 * to clear, and reset applies the selected clears to the save data. UpdateStrings redraws both
 * rows after every change, processing frames pulse the background of any row that still has data,
 * and the game is saved once the fade-out finishes.
 */
using System;


using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;

using Ui;

namespace Evteto
{
	public class ResetScreen : UiScreen
	{
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public ResetScreen() : base("MenuResetProgressScreen")
		{
			// These components are kept for the pulse scaling in UpdateStateProcess and
			// UpdateStrings.
			m_bg00 = m_uiObjects[0].FindComponent( "level00_bg" );
			m_bg01 = m_uiObjects[0].FindComponent( "level01_bg" );
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public override void DoRender()
		{
			base.DoRender();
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
			case UiScreen.STATE_PROCESS:
				UpdateStateProcess();
				break;
			}	
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void UpdateStateActivate()
		{
			if( IsFirstUpdate() == true )
			{
				m_uiObjects[0].FindChild("level00").Dispatch( "refr", new MessageParam((uint)0xff1f), false);
				m_uiObjects[0].FindChild("level01").Dispatch( "refr", new MessageParam((uint)0xff1f), false);
				m_uiObjects[0].Enable( "HASH_LEVEL00_HILIGHT", false );
				m_uiObjects[0].Enable( "HASH_LEVEL01_HILIGHT", false );
				// A count above zero decides whether a row can be selected at all.
				m_hasGems = Globals.m_saveData.GemsCollected() > 0;
				m_hasMedals = Globals.m_saveData.MedalsCollected() > 0;
				m_resetGems = false;
				m_resetMedals = false;
				UpdateStrings();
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
				// Saving happens once, after the fade-out, not at each reset press.
				SaveData.Game.Save();
				SetState(UiScreen.STATE_NOWT);
			}
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void UpdateStateProcess()
		{
			if( m_hasGems == true )
			{
				// Only rows with data pulse; UpdateStrings sets the scale back to 1 when a row is
				// emptied so it does not stay at a pulsed size.
				m_bg00.SetScale( 1.0f + Cash.GetButtonPulse() );
			}
			if( m_hasMedals == true )
			{
				m_bg01.SetScale( 1.0f + Cash.GetButtonPulse() );
			}
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public override int Pressed( string aName, UiObject aUiObject )
		{
			int retVal = 0;
			switch( aName )
			{
			// back button
			case "back":
				retVal = UiScreen.PRESSED_NO;
				UiScreen.Activate("Options");
				break;
			//shop button
			case "shop":
				retVal = UiScreen.PRESSED_YES;
				UiScreen.Call("Pause");
				break;
			//select level 00
			case "level00":
				// With no gems the press does nothing and returns 0.
				if( m_hasGems == true )
				{
					retVal = UiScreen.PRESSED_YES;
					m_resetGems = !m_resetGems;
					UpdateStrings();
				}
				break;
			//select level 01
			case "level01":
				if( m_hasMedals == true )
				{
					retVal = UiScreen.PRESSED_YES;
					m_resetMedals = !m_resetMedals;
					UpdateStrings();
				}
				break;
			//confirm reset
			case "reset":
				// Reset with nothing selected returns 0 and changes nothing.
				if( m_resetGems == true || m_resetMedals == true )
				{
					retVal = UiScreen.PRESSED_YES;
					if( m_resetGems == true )
					{
						Globals.m_saveData.ResetGemsCollected();
						m_resetGems = false;
						// After clearing, the row has no data, so it shows its NOWT text and
						// cannot be selected again until the screen is activated again.
						m_hasGems = false;
					}
					if( m_resetMedals == true )
					{
						Globals.m_saveData.ResetMedalsCollected();
						m_resetMedals = false;
						m_hasMedals = false;
					}
					UpdateStrings();
				}
				break;
			//default
			default:
				break;
			}
			return retVal;
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void UpdateStrings()
		{
			// Both rows first get the standard refresh; a row with nothing to reset then gets a
			// second "refr" with a different value.
			m_uiObjects[0].FindChild("level00").Dispatch( "refr", new MessageParam((uint)0xff1f), false);
			m_uiObjects[0].FindChild("level01").Dispatch( "refr", new MessageParam((uint)0xff1f), false);
			m_uiObjects[0].Enable( "level01_bg", false );
			m_uiObjects[0].Enable( "level01_hilight", false );
			// Each row shows one of three texts: NOWT when it has no data, ON when it is selected,
			// OFF otherwise; line a changes only between OFF and ON.
			string txtA = "RESET_PROGRESS_OFF";
			string txtB = "RESET_PROGRESS_CLASSIC_OFF";
			// True shows the plain background and false shows the highlight, so only a selected
			// row is highlighted.
			bool bgFlag = true;
			if( m_hasGems == false )
			{
				txtB = "RESET_PROGRESS_CLASSIC_NOWT";
				m_bg00.SetScale( 1.0f );
				m_uiObjects[0].FindChild("level00").Dispatch( "refr", new MessageParam((uint)0xff00), false);
			}
			else
			{
				if( m_resetGems == true )
				{
					txtA = "RESET_PROGRESS_ON";
					txtB = "RESET_PROGRESS_CLASSIC_ON";
					bgFlag = false;
				}
			}
			m_uiObjects[0].SetString( "line1a", Globals.m_langDatabase.FindString(txtA) );
			m_uiObjects[0].SetString( "line1b", Globals.m_langDatabase.FindString(txtB) );
			m_uiObjects[0].Enable( "level00_bg", bgFlag );
			m_uiObjects[0].Enable( "level00_hilight", !bgFlag );
			
			// The medals row uses the same rules as the gems row.
			txtA = "RESET_PROGRESS_OFF";
			txtB = "RESET_PROGRESS_CHALLENGE_OFF";
			bgFlag = true;
			if( m_hasMedals == false )
			{
				txtB = "RESET_PROGRESS_CHALLENGE_NOWT";
				m_bg01.SetScale( 1.0f );
				m_uiObjects[0].FindChild("level01").Dispatch( "refr", new MessageParam((uint)0xff00), false);
			}
			else
			{
				if( m_resetMedals == true )
				{
					txtA = "RESET_PROGRESS_ON";
					txtB = "RESET_PROGRESS_CHALLENGE_ON";
					bgFlag = false;
				}
			}
			m_uiObjects[0].SetString( "line2a", Globals.m_langDatabase.FindString(txtA) );
			m_uiObjects[0].SetString( "line2b", Globals.m_langDatabase.FindString(txtB) );
			m_uiObjects[0].Enable( "level01_bg", bgFlag );
			m_uiObjects[0].Enable( "level01_hilight", !bgFlag );
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		Ui.UiObject.Component m_bg00;
		Ui.UiObject.Component m_bg01;
		/// <summary>
		/// The has flags mean the data exists; the reset flags mean the player has selected it for
		/// clearing.
		/// </summary>
		bool m_hasGems;
		bool m_hasMedals;
		bool m_resetGems;
		bool m_resetMedals;
	}
		
}
