/*
 * Base class for per-object message callbacks: subclasses must handle messages, while Refresh
 * defaults to doing nothing.
 */
using Sce.PlayStation.Core;
using Evteto;
using Render;
using Ui;

namespace Ui
{
	public abstract class ObjectMessageHandler
	{
		public abstract void MessageHandler(UiObject aParent, string aMessage, MessageParam someMessageData);

		public ObjectMessageHandler()
		{
		}

		public virtual void Refresh(UiObject aParent) { }
	}

	
}
