/*
 * Lays out a button whose background is sized to its label and centred on the background's
 * starting left edge. The constructor finds the background, label, icon, icon background and input
 * components by name, makes the background and label transparent, records that left edge and calls
 * Refresh. Refresh measures the label, resizes the background and input, and moves every component
 * by one shared offset. Fade messages set alpha and scale the icons, "updt" adds the shared button
 * pulse to the icon scale, and "setw" overrides the width.
 */
using Sce.PlayStation.Core;
using Ui;

namespace Ui
{
	public class WidgetButtonCroppedTextCentredHandler : ObjectMessageHandler
	{
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public WidgetButtonCroppedTextCentredHandler(UiObject aParent)
		{
			m_input = null;
			m_background = m_text = m_iconBg = m_icon = null;
			m_alpha = 0;
			
			// Components are matched by name and other names are ignored; if two share a name, the
			// later one is kept.
			for( int index = 0; index < aParent.GetNumComponents(); index++ )
			{
				UiObject.Component obj = aParent.GetComponent( index );
				switch( obj.GetName() )
				{
				case "background":
					m_background = obj;
					break;
				case "label":
					m_text = obj;
					break;
				case "icon_background":
					m_iconBg = obj;
					break;
				case "icon":
					m_icon = obj;
					break;
				case "input":
					m_input = obj;
					break;
				default:
					break;
				}
			}
			
			// The background and label are used here without null checks, so the widget must
			// contain both.
			m_background.SetAlpha(0.0f);
			m_text.SetAlpha(0.0f);
			
			// The anchor is read before Refresh moves anything, so every later layout centres on
			// the original left edge.
			m_startPos = m_background.m_currentRect.m_min.X;
			
			if( m_iconBg != null )
			{
				m_animatedIcon.SetType( m_icon.GetFrameName(aParent) );
			}
			
			Refresh( aParent );
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public override void Refresh( UiObject aParent )
		{
			UiString uiString = (UiString)m_text.m_renderObj;
			uiString.IsVisible();
			// An icon widens the padding from 28 to 42 to leave room on the left.
			float sideBar = m_icon!=null?42:28;				// if its got an icon put it left
			Vector2 size = uiString.GetSize() + new Vector2( sideBar, 0.0f );
			m_background.SetSize( size );
			if( m_input != null )
			{
				m_input.SetWidth( size.X );
			}
			// With an anchor of 480 and a label 100 wide with an icon, the width is 142 and the
			// new left edge is 480 minus 71, which is 409; the int cast drops fractions.
			float xPos = (int)( m_startPos - size.X*0.5f );
			// The move is measured from the current position, so a second Refresh with the same
			// label gives a move of 0 and keeps the layout stable.
			Vector2 move = new Vector2( xPos - m_background.m_currentRect.m_min.X, 0.0f );
			if( m_iconBg != null )
			{
				m_iconBg.Move( move );
			}
			if( m_input != null )
			{
				m_input.Move( move );
			}
			if( m_icon != null )
			{
				m_icon.Move( move );
			}
			
			m_background.Move( move );
			m_text.Move( move );
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public override void MessageHandler( UiObject aParent, string aMessage, MessageParam someMessageData )
		{
			switch( aMessage )
			{
			case "updt":	// update the border pulse
				{
					// Multiplying by alpha keeps the icons at scale 0 until the button has faded
					// in; at alpha 1 with a pulse of 0.1 the scale is 1.1.
					float scale = m_alpha * (1.0f + Evteto.Cash.GetButtonPulse());
					if( m_iconBg != null )
					{
						m_iconBg.SetScale( scale );
						m_animatedIcon.Update( m_icon, scale );
					}
					else if( m_icon != null )
					{
						m_icon.SetScale( scale );
					}
				}
				break;
			//------------------------
			case "actv":
			case "dact":
				// Alpha is stored so later "updt" messages scale the icon pulse by the current
				// fade.
				m_alpha = someMessageData.m_float;
				m_background.SetAlpha( m_alpha );
				m_text.SetAlpha( m_alpha );
				if( m_icon != null )
				{
					m_icon.SetScale( m_alpha );
				}
				if( m_iconBg != null )
				{
					m_iconBg.SetScale( m_alpha );
					m_animatedIcon.Update( m_icon, m_alpha );
				}
				break;
			//------------------------
			case "setw":
				{
					// Only the background and input take the new width; the label and icons are
					// neither resized nor moved.
					float width = someMessageData.m_float;
					if( m_background != null )
					{
						m_background.SetWidth( width );
					}
					if( m_input != null )
					{
						m_input.SetWidth( width );
					}
					break;
				}
			//------------------------
			default:
				break;
			}
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public static ObjectMessageHandler Install( UiObject aParent )
		{
			return new WidgetButtonCroppedTextCentredHandler( aParent );
		}
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		float m_alpha;
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		Evteto.AnimatedIcon m_animatedIcon;
		
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		UiObject.Component m_iconBg;
		UiObject.Component m_icon;
		UiObject.Component m_background;
		UiObject.Component m_text;
		UiObject.Component m_input;
		float m_startPos;
	}
}
