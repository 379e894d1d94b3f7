/*
 * Handles messages for a shop item widget. "fram" sets the icon frame, "actv" and "dact" set the
 * alpha, "lock" picks which of the lock, background and highlight parts show, "inve" shows the
 * stock count, and "updt" pulses the highlight while it is visible.
 */
namespace Ui
{
	/** WidgetShopHandler
	  *
	  */
	public class WidgetShopHandler: ObjectMessageHandler
	{
		private		string			m_invBuffer;
		private		UiObject.Component	m_hilight;
		
		//-----------------------------
		/**
		  *
		  *
		  */
		public WidgetShopHandler(UiObject aParent)
		{
			m_hilight = aParent.FindComponent("hilight");
		}

		
		//-----------------------------
		/**
		  *
		  *
		  */
		public override void MessageHandler(UiObject aParent, string aMessage, MessageParam someMessageData)
		{
			switch (aMessage)
			{
				case "fram":
					for (int i=0; i<aParent.GetNumComponents(); i++)
					{
						UiObject.Component	comp = aParent.GetComponent(i);
						if (comp.GetName() == "icon")
							comp.SetFrame(ref someMessageData.m_frame);
					}
					break;
				case "actv":
				case "dact":
					aParent.SetAlpha(someMessageData.m_float);
					break;
				case "lock":
					{
						// 0 shows the lock with the background, 1 shows only the background, and 2
						// hides both and shows the highlight; any other value behaves like 1.
						uint	lock_state = someMessageData.m_u32;
						for (int i=0; i<aParent.GetNumComponents(); i++)
						{
							UiObject.Component	comp = aParent.GetComponent(i);
							switch (comp.GetName())
							{
								case "lock":
									if (lock_state == 0)
										comp.Enable();
									else
										comp.Disable();
									break;
								
								case "background":
									if (lock_state != 2)
										comp.Enable();
									else
										comp.Disable();
									break;
									
								case "hilight":
									if (lock_state == 2)
										comp.Enable();
									else
										comp.Disable();
									break;
							}
						}
					}
					break;
				case "inve":
					{
						UiObject.Component	comp = aParent.FindComponent("inventory");
						if (comp != null)
						{
							// The unsigned value is cast to int, so values above int.MaxValue come
							// out negative and hide the count.
							int		inventory = (int)someMessageData.m_u32;
							if (inventory >= 0)
							{
								// Update
								m_invBuffer = inventory.ToString("00");
								comp.SetString(m_invBuffer);
								comp.SetColour(inventory!=0? Evteto.Utils.MAKE_RGBA(255, 255, 255, 255) :
									Evteto.Utils.MAKE_RGBA(224, 000, 000, 255));
							}
							else
								comp.Disable();
						}
					}
					break;
				case "updt":
					// m_hilight is null when the widget has no "hilight" part, hence the check.
					if (m_hilight != null && m_hilight.m_enabled)
						m_hilight.SetScale(1.03f + Evteto.Cash.GetButtonPulse());
					break;
			}
		}
		
		//-----------------------------
		/**
		  *
		  *
		  */
		public static ObjectMessageHandler Install(UiObject aParent)
		{
			return new WidgetShopHandler(aParent);
		}
	}
}
