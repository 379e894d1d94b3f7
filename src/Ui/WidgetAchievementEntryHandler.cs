/*
 * Handles messages for one achievement list slot. A "conf" message carries the index to show. The
 * handler keeps the last index, so a repeated index does no work, and it hides the slot for any
 * index outside 0 to NUM_ACHIEVEMENTS-1. Otherwise it fills in the name, description, background
 * and an earned or not-earned icon. Fade messages set the slot's alpha directly.
 */
using Sce.PlayStation.Core;

namespace Ui
{
	public class WidgetAchievementEntryHandler : ObjectMessageHandler
	{
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public WidgetAchievementEntryHandler()
		{
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public override void MessageHandler( UiObject aParent, string aMessage, MessageParam someMessageData )
		{
			switch( aMessage )
			{
			//------------------------
			case "conf":
				int achievement = (int)(someMessageData.m_u32);
				// A repeated index is skipped, which is why AchievementsScreen sends a different
				// index first when it needs a forced rebuild.
				if( achievement == m_index ) { break; }
				if( (achievement < 0) || (achievement >= Evteto.SaveData.NUM_ACHIEVEMENTS ) )
				{
					// An out-of-range index is still stored, so a later valid index is seen as a
					// change from hidden to visible.
					m_index = achievement;
					aParent.SetAlpha( 0.0f );
					break;
				}
				// only if we're going from hidden to visible do we need to reset
				if( (m_index < 0) || (m_index >= Evteto.SaveData.NUM_ACHIEVEMENTS ) )
				{
					// m_index starts at -1, which counts as hidden, so the first valid index sets
					// alpha to 1; moving between two valid indices leaves the current alpha, such
					// as a fade value, untouched.
					aParent.SetAlpha( 1.0f );
				}
				m_index = achievement;
				aParent.SetString( "name", Evteto.SaveData.Achievements.GetName( achievement ) );
				aParent.SetString( "line1", Evteto.SaveData.Achievements.GetDescription( achievement ) );		
				// Without the front-end texture page only the text is set, and the icon and line2
				// are left as they were.
				if( Evteto.Globals.m_fePage != null )
				{
					Render.TexturePage.Frame frame = Evteto.Globals.m_fePage.FindFrame("achieve_background");
					aParent.SetFrame( "background", ref frame );

					if( Evteto.Globals.m_saveData.m_achievements.HasBeenAwarded( achievement ) )
					{
						Render.TexturePage.Frame iconFrame = Evteto.Globals.m_fePage.FindFrame("achieve_earned");
						aParent.SetFrame( "icon", ref iconFrame );
						// An earned entry blanks line1 to a space and shows line2; an unearned one
						// shows the description and hides line2.
						aParent.SetString( "line1", " ");
						aParent.Enable( "line2", true );
					}					
					else
					{
						Render.TexturePage.Frame iconFrame = Evteto.Globals.m_fePage.FindFrame("achieve_notearned");
						aParent.SetFrame( "icon", ref iconFrame );
						aParent.SetString( "line1", Evteto.SaveData.Achievements.GetDescription( achievement ) );
						aParent.Enable( "line2", false );
					}
				}
				break;
			//------------------------
			case "actv":
			case "dact":
				aParent.SetAlpha( someMessageData.m_float );
				break;
			//------------------------
			default:
				break;
			}
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public static ObjectMessageHandler Install( UiObject aParent )
		{
			return new WidgetAchievementEntryHandler();
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		int m_index = -1;
	}
}
