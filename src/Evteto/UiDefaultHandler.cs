/*
 * Fades every component of a UI object to the alpha carried by an "actv" or "dact" message; all
 * other messages are ignored.
 */
using Ui;

namespace Evteto
{
	public class UiDefaultHandler : ObjectMessageHandler
	{
		public UiDefaultHandler()
		{
		}
		
		public override void MessageHandler(UiObject aParent, string aMessage, MessageParam someMessageData)
		{
			if (aMessage == "actv" || aMessage == "dact")
			{
				float alpha = someMessageData.m_float;
				
				for (int i=0; i < aParent.GetNumComponents(); i++)
				{
					UiObject.Component uicomp = aParent.GetComponent(i);
					uicomp.SetAlpha (alpha);
				}
			}
		}
	}
}
