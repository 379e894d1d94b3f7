/*
 * Shows a scrollable list of achievements using seven reused entry slots. The constructor takes
 * the "drag" component's rectangle as the area where a touch can start a scroll. Activation hides
 * the HUD back button and the logo, resets scrolling and writes the awarded-count text;
 * deactivation restores the button and logo. Each processing frame turns touch movement into a
 * scroll offset with momentum and spring-back at the ends. UpdateList then maps that offset to the
 * achievement index each slot shows, sent as a "conf" message, and to the slot's position.
 */
using System;
using Ui;
using Sce.PlayStation.Core.Graphics;
using Sce.PlayStation.Core;

namespace Evteto
{
	public class AchievementsScreen : UiScreen
	{
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public AchievementsScreen() : base("MenuAchievementsScreen")
		{
			// Without a "drag" component the box falls back to Reset instead of copying a
			// component rectangle.
			Ui.UiObject.Component drag = m_uiObjects[0].FindComponent( "drag" );
			if( drag != null )
			{
				m_dragBox = drag.m_currentRect;
			}
			else
			{
				m_dragBox.Reset();
			}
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
		public override void Refresh()
		{
			base.Refresh();
			// Forcing makes every slot rebuild its text even when the scroll position has not
			// changed.
			UpdateList( true );	// brute force update everything
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void UpdateStateActivate()
		{
			if( IsFirstUpdate() )
			{
				// Setup runs only on the first activation frame, before the first fade message is
				// sent.
				StartScreen();
			}

			float alpha = Math.Min(GetStateTime()*4.0f, 1.0f);
			m_uiObjects[0].Dispatch( "actv", new MessageParam( alpha ), true );
			if( alpha >= 1.0f )
			{
				SetState(UiScreen.STATE_PROCESS);
			}
		}

		//-------------------------------------------------------------------------
		void UpdateStateDeactivate()
		{
			float alpha = Math.Min(GetStateTime()*4.0f, 1.0f);
			m_uiObjects[0].Dispatch( "dact", new MessageParam( 1.0f-alpha ), true );
			if( alpha >= 1.0f )
			{
				EndScreen();
				SetState(UiScreen.STATE_NOWT);
			}
		}

		//-------------------------------------------------------------------------
		void UpdateStateProcess()
		{
			float deltaY = 0;

			//--------------------------------	
			float maxDrag = ((float)Evteto.SaveData.NUM_ACHIEVEMENTS - 5.5f) * 60.0f;
			float limitY = maxDrag - ( m_uiObjects[0].GetRect().m_max.Y - StartConfig.s_render.m_height );

			// first do we need to despeed?
			if( m_dragSpeed != 0.0f )
			{
				Input.Touch touch = Input.TouchFetch(0);
				if( touch.IsActive() == true )
				{
					// The delta is the previous Y minus the current Y, so moving the finger up 12
					// gives +12 and scrolls further down the list; the last frame's delta becomes
					// the coast speed on release.
					deltaY = m_dragPos.Y - touch.GetCurrentPos().Y;
					m_dragSpeed = deltaY;
					m_dragPos = touch.GetCurrentPos();
				}
				// no ballistics past the limit, stop dead
				else if( ( m_offset < 0.0f ) || ( m_offset > limitY ) )
				{
					m_dragSpeed = 0.0f;
				}
				else
				{
					deltaY = m_dragSpeed;
					// Coasting loses 5% per frame and stops below 0.1, so a release speed of 10
					// coasts for about 90 frames.
					m_dragSpeed = m_dragSpeed*0.95f;
					if( Math.Abs(m_dragSpeed) < 0.1f )
					{
						m_dragSpeed = 0.0f;
					}
				}
			}
			else
			{
				Input.Touch touch = Input.TouchFetch(0);
				if( ( touch.IsActive() == true ) && ( m_dragBox.IsInside( touch.GetCurrentPos() ) == true ) )
				{
					m_dragPos = touch.GetCurrentPos();
					// 0.1 only marks a drag as started so the next frame takes the drag branch,
					// where the real delta replaces it.
					m_dragSpeed = 0.1f;
				}
				if( m_offset < 0 )
				{
					// When idle before the start, the list springs back at up to 14 per frame: an
					// offset of -30 goes to -16, then -2, then 0.
					deltaY = Math.Min(-m_offset, 14.0f);
				}
				else if( m_offset > limitY )
				{
					// Past the end, the list springs back toward limitY at the same 14 per frame.
					deltaY = Math.Max(-(m_offset-limitY), -14.0f);
				}
			}
			if( deltaY != 0.0f )
			{
				m_offset += deltaY;
				// Slots are repositioned only on frames where the offset changed.
				UpdateList( false );
			}
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------	
		public override int Pressed( string aName, UiObject aUiObject )
		{
			int retVal = 0;
			switch( aName )
			{
			case "back":
				retVal = UiScreen.PRESSED_NO;
				UiScreen.Activate("MainMenu");
				break;
			default:
				break;
			}
			return retVal;
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void StartScreen()
		{
			// stop user pressing back button on hud
			if( HudScreen.Instance() != null ) { HudScreen.Instance().EnableButton( false ); }

			// hide the logo on this screen
			EvtetoLogoScreen screen = (EvtetoLogoScreen)UiScreen.GetScreen( "Logo" );
			if( screen != null ) { screen.Hide(); }

			m_offset = 0.0f;
			m_dragSpeed = 0.0f;
			UpdateList( false );

			// The localized format string gets the number awarded and the total count.
			m_total = string.Format( Globals.m_langDatabase.FindString( "ACHIEVEMENT_COUNT"), Globals.m_saveData.m_achievements.GetNumAwarded(), Evteto.SaveData.NUM_ACHIEVEMENTS );
			m_uiObjects[0].SetString( "total", m_total);
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void EndScreen()
		{
			// hud back button again
			if( HudScreen.Instance() != null ) { HudScreen.Instance().EnableButton( true ); }

			// show the logo again
			EvtetoLogoScreen screen = (EvtetoLogoScreen)UiScreen.GetScreen( "Logo" );
			if( screen != null ) { screen.Unhide(); }
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		void UpdateList( bool forceFlag )
		{
			// The whole part of offset divided by YSIZE picks the first index, and the remainder
			// moves the slots up. An offset of 130 gives page 2 and remainder 20, so slots start
			// at y 50 and show indices 2 to 8. An offset of -30 truncates to page 0, so the slots
			// move down by 30.
			int offsetPage = (int)(m_offset / YSIZE);
			float offsetScroll = m_offset - ((float)offsetPage * YSIZE);
			offsetScroll *= -1;
			float ypos = offsetScroll;
			int listRange = 7;
			
			// The entry handler ignores an index equal to its current one, so a forced update
			// first sends a different index. Page 0 sends i+1 then i; other pages send i then
			// page+i. The two always differ, so the slot always rebuilds.
			int full = (offsetPage==0)?1:0;
			for( int i = 0; i < listRange; i++ )
			{
				string itemName = "achievement" + i.ToString("00");
				UiObject item = m_uiObjects[0].FindChild( itemName );
				if( item != null )
				{
					if( forceFlag == true )
					{
						item.Dispatch( "conf", new MessageParam(full+i) ); // calls refresh
					}
					item.Dispatch( "conf", new MessageParam(offsetPage+i) );	// everytime we scroll...ack!!

					item.SetPos( new Vector2( 16.0f, 70.0f+ypos ) );
				}
				ypos += AchievementsScreen.YSIZE;
			}
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		const float YSIZE = 55.0f;

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		float m_offset;

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		Box2f m_dragBox;
		/// <summary>
		/// Touch position from the previous frame, used to compute each frame's drag delta.
		/// </summary>
		Vector2 m_dragPos;
		/// <summary>
		/// Scroll amount applied per frame during a drag or coast.
		/// </summary>
		float m_dragSpeed;

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		string m_total;
	}
		
}
