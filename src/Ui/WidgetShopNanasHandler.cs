namespace Ui
{
	/// <summary>
	/// Shop widget whose set-up travels in a MessageParam as a Config.
	/// </summary>
	public class WidgetShopNanasHandler
	{
		public class Config
		{
		}
	}
}
