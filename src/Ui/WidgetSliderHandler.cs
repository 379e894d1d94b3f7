/*
 * Drives a horizontal slider made of a full bar, an empty bar and a marker, keeping its position
 * in m_dragPos as a fraction from 0 to 1. "slds" sets the position from a given value and "drag"
 * from a touch X; both lay out the bars and marker from that position. "sldf" passes the position
 * to a setter carried in the message, which is how the options screen reads the value. Fade
 * messages set the whole widget's alpha.
 */
using Render;
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Input;

namespace Ui
{
	public class WidgetSliderHandler : ObjectMessageHandler
	{
		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public WidgetSliderHandler(UiObject aParent)
		{
			m_alpha = 0.0f;
			m_full = aParent.FindComponent( "full_slider" );
			m_empty = aParent.FindComponent( "empty_slider" );
			m_dot = aParent.FindComponent( "marker" );

			// The slider starts at the midpoint until "slds" or "drag" sets a position.
			m_dragPos = 0.5f;
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public override void MessageHandler( UiObject aParent, string aMessage, MessageParam someMessageData )
		{
			switch( aMessage )
			{
			//------------------------
			case "sldf":	// set slider value
				{
					// The display does not change here; the setter only receives the current
					// position.
					someMessageData.m_sliderValueSetter( m_dragPos );
				}
				break;
			//------------------------
			case "slds":	// set display of slider
				{
					Evteto.Box2f box = aParent.GetRect();
					float pad00 = box.m_min.X + SLIDER_LEFT_BORDER_WIDTH;
					float pad01 = box.m_max.X - SLIDER_RIGHT_BORDER_WIDTH;
					float width = pad01 - SLIDER_LEFT_BORDER_WIDTH;

					// The value from "slds" is used unclamped, unlike the touch position below.
					m_dragPos = someMessageData.m_float;
					float fullWidth = width * m_dragPos;

					m_full.SetWidth( fullWidth );
					m_empty.SetX( pad00 + fullWidth + SLIDER_EMPTY_WIDTH*0.5f );
					m_empty.SetWidth ( width - fullWidth );
					m_dot.SetX( pad00 + fullWidth );
				}
				break;
			//------------------------
			case "drag":	// TOUCH
				{
					Evteto.Box2f box = aParent.GetRect();
					float pad00 = box.m_min.X + SLIDER_LEFT_BORDER_WIDTH;
					float pad01 = box.m_max.X - SLIDER_RIGHT_BORDER_WIDTH;
					float width = pad01 - SLIDER_LEFT_BORDER_WIDTH;

					// For a box from 100 to 300, pad00 is 102, pad01 is 298 and width is 296. A
					// touch at 250 gives 148 / 296 = 0.5, so the filled width is 148, the marker
					// sits at 250 and the empty bar's X is 250 plus 34.
					m_dragPos =(someMessageData.m_vec2.X - pad00)/width;
					m_dragPos = Evteto.Utils.Clamp( 0.0f, m_dragPos, 1.0f );
					float fullWidth = width * m_dragPos;

					m_full.SetWidth( fullWidth );
					m_empty.SetX( pad00 + fullWidth + SLIDER_EMPTY_WIDTH*0.5f );
					m_empty.SetWidth ( width - fullWidth );
					m_dot.SetX( pad00 + fullWidth );
				}
				break;
			//------------------------
			case "actv":
			case "dact":
				m_alpha = someMessageData.m_float;
				aParent.SetAlpha( m_alpha );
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
			return new WidgetSliderHandler( aParent );
		}

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		float m_alpha;
		/// <summary>
		/// Fraction from 0 to 1, shared by the display messages and the "sldf" callback.
		/// </summary>
		float m_dragPos;

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		public const float SLIDER_LEFT_BORDER_WIDTH = 2.0f;
		public const float SLIDER_RIGHT_BORDER_WIDTH = 2.0f;
		/// <summary>
		/// Used only to offset the empty bar's X by half of this value past the filled end.
		/// </summary>
		public const float SLIDER_EMPTY_WIDTH = 68.0f;

		//-------------------------------------------------------------------------
		//-------------------------------------------------------------------------
		UiObject.Component m_empty;
		UiObject.Component m_full;
		UiObject.Component m_dot;
	}
}
