/*
 * Runs the options menu. It fades in and out like the other menus and, on the first activation
 * frame, pushes the saved effects and music volumes into the two sliders. Slider presses pass a
 * static volume setter to the slider widget through "sldf", and the widget calls it back with its
 * position. Each setter stores the value in the save data and applies it to the audio system; both
 * app states then update their volume. Language buttons reload the string database and refresh
 * every screen, and the back button saves the game before returning to the main menu.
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
	public class OptionsScreen : UiScreen
	{
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public static void ChangeLanguage(string aFilename)
		{
			// The load has to finish before the refresh so screens read their strings from the
			// newly loaded file.
			Globals.m_langDatabase.Load( aFilename );
			UiScreen.RefreshScreens();
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public OptionsScreen() : base("MenuOptionsScreen")
		{
			// The debug button starts disabled.
			m_uiObjects[0].Enable( "debug", false );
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
			if( IsFirstUpdate() )
			{
				// Sliders get the stored volumes through "slds" so they open showing the saved
				// values; a slider that is not found is skipped.
				UiObject slider = m_uiObjects[0].FindChild( "slider_sound" );
				if( slider != null )
				{
					slider.Dispatch( "slds", new MessageParam( Globals.m_saveData.m_options.m_effectsVolume ) );
				}
				slider = m_uiObjects[0].FindChild( "slider_music" );
				if( slider != null )
				{
					slider.Dispatch( "slds", new MessageParam( Globals.m_saveData.m_options.m_musicVolume ) );
				}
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
		void UpdateStateProcess()
		{

		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public static void SetEffectsVolume( float val )
		{
			// The value is the slider's position, kept between 0 and 1 when it comes from a drag.
			Globals.m_saveData.m_options.m_effectsVolume = val;
			Evteto.AudioData.SetVolumeSfx( val );
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public static void SetMusicVolume( float val )
		{
			Globals.m_saveData.m_options.m_musicVolume = val;
			Evteto.AudioData.SetVolumeMusic( val );
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public override int Pressed( string aName, UiObject aUiObject )
		{
			int retVal = 0;
			switch( aName )
			{
			case "slider_sound":
				// Passing the method as the message parameter lets the slider call
				// SetEffectsVolume with its own position; slider presses leave retVal at 0.
				aUiObject.Dispatch( "sldf", new MessageParam( SetEffectsVolume) );
				Globals.m_frontendAppState.UpdateVolume();
				Globals.m_gameAppState.UpdateVolume();
				break;
			case "slider_music":
				aUiObject.Dispatch( "sldf", new MessageParam( SetMusicVolume) );
				Globals.m_frontendAppState.UpdateVolume();
				Globals.m_gameAppState.UpdateVolume();
				break;
			case "credits":
				retVal = UiScreen.PRESSED_YES;
				UiScreen.Activate("Credits");
				break;
			case "about":
				retVal = UiScreen.PRESSED_YES;
				UiScreen.Activate("About");
				break;
			case "reset":
				retVal = UiScreen.PRESSED_YES;
				UiScreen.Activate("Reset");
				break;
			case "restore":
				retVal = UiScreen.PRESSED_YES;
				// Restore only reports the press and takes no action here.
				break;
			case "debug":
				retVal = UiScreen.PRESSED_YES;
				UiScreen.Activate("Debug");
				break;
			case "back":
				retVal = UiScreen.PRESSED_NO;
				// The game is saved before the switch to the main menu.
				Evteto.SaveData.Game.Save();
				UiScreen.Activate("MainMenu");
				break;
			case "shop":
				retVal = UiScreen.PRESSED_YES;
				UiScreen.Call("Pause");
				break;

			case "english":
				retVal = UiScreen.PRESSED_YES;
				// Each language button loads its own file.
				ChangeLanguage( "ui/language.eng" );
				break;
			case "french":
				retVal = UiScreen.PRESSED_YES;
				ChangeLanguage( "ui/language.fre" );
				break;
			case "italian":
				retVal = UiScreen.PRESSED_YES;
				ChangeLanguage( "ui/language.ita" );
				break;
			case "german":
				retVal = UiScreen.PRESSED_YES;
				ChangeLanguage( "ui/language.ger" );
				break;
			case "spanish":
				retVal = UiScreen.PRESSED_YES;
				ChangeLanguage( "ui/language.spa" );
				break;

			default:
				break;
			}
			return retVal;
		}
		

	}
		
}
