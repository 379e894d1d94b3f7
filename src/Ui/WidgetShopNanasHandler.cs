namespace Ui
{
	/// <summary>
	/// Shop widget for a pack of nanas sold for real money. Its title, nanas and price travel in a
	/// MessageParam as a Config with the "conf" message.
	/// </summary>
	public class WidgetShopNanasHandler : ObjectMessageHandler
	{
		public class Config
		{
			public string	m_title;
			/// <summary>
			/// Nanas in the pack; 0 (a pack that is not nanas) hides the amount.
			/// </summary>
			public uint		m_amount;
			public string	m_cost;
		}

		private		string			m_amountBuffer;

		//-----------------------------
		public WidgetShopNanasHandler()
		{
		}

		//-----------------------------
		public override void MessageHandler(UiObject aParent, string aMessage, MessageParam someMessageData)
		{
			switch (aMessage)
			{
				case "conf":
					{
						Config config = someMessageData.m_config;
						aParent.SetString("title", config.m_title);
						aParent.SetString("cost", config.m_cost);
						if (config.m_amount > 0)
						{
							m_amountBuffer = config.m_amount.ToString();
							aParent.SetString("amount", m_amountBuffer);
						}
						aParent.Enable("amount", config.m_amount > 0);
					}
					break;
				case "actv":
				case "dact":
					aParent.SetAlpha(someMessageData.m_float);
					break;
			}
		}

		//-----------------------------
		public static ObjectMessageHandler Install(UiObject aParent)
		{
			return new WidgetShopNanasHandler();
		}
	}
}
