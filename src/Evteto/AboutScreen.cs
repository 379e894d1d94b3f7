/*
 * Drives the about menu screen: Update routes each frame by state, fading the root UI object in
 * with "actv" messages while activating and out with "dact" messages while deactivating, then
 * parking in STATE_NOWT. The processing state does no per-frame work, so the screen only reacts to
 * presses: back returns to the options screen and shop calls the pause screen.
 */
using System;


using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core.Input;
using Sce.PlayStation.Core.Imaging;
using Sce.PlayStation.Core.Audio;

using Ui;

namespace Evteto
{
	public class AboutScreen : UiScreen
	{
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public AboutScreen() : base("MenuAboutScreen")
		{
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
			// The fade factor grows four times as fast as state time, so it reaches 1 at a state
			// time of 0.25; at 0.1 it is 0.4. The min keeps a late frame from pushing it past 1.
			float alpha = Math.Min(GetStateTime()*4.0f, 1.0f);
			m_uiObjects[0].Dispatch( "actv", new MessageParam( alpha ), true );
			if( alpha >= 1.0f )
			{
				// Processing starts only after a frame has sent the full alpha of 1, so the screen
				// never stops partway through its fade.
				SetState(UiScreen.STATE_PROCESS);
			}
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void UpdateStateDeactivate()
		{
			float alpha = Math.Min(GetStateTime()*4.0f, 1.0f);
			// Sending 1 minus the factor makes alpha run from 1 down to 0 over the same quarter
			// unit of state time.
			m_uiObjects[0].Dispatch( "dact", new MessageParam( 1.0f-alpha ), true );
			if( alpha >= 1.0f )
			{
				SetState(UiScreen.STATE_NOWT);
			}
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void UpdateStateProcess()
		{

		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public override int Pressed( string aName, UiObject aUiObject )
		{
			// Unknown names return 0; the eula, privacy and terms entries only report PRESSED_YES
			// and take no further action here.
			int retVal = 0;
			switch( aName )
			{
			case "back":
				// Back is the only case here that returns PRESSED_NO, and it switches to the
				// options screen.
				retVal = UiScreen.PRESSED_NO;
				UiScreen.Activate("Options");
				break;
			case "shop":
				retVal = UiScreen.PRESSED_YES;
				UiScreen.Call("Pause");
				break;
			case "eula":
				retVal = UiScreen.PRESSED_YES;
				break;
			case "privacy":
				retVal = UiScreen.PRESSED_YES;
				break;
			case "termsofservice":
				retVal = UiScreen.PRESSED_YES;
				break;
			default:
				break;
			}
			return retVal;
		}
		

	}
		
}
