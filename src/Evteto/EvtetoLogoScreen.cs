using System;

namespace Evteto
{
	/// <summary>
	/// The logo screen, registered as "Logo"; menu screens hide it while they show and unhide it
	/// when they close. Every caller checks that it exists.
	/// </summary>
	public class EvtetoLogoScreen : UiScreen
	{
		public EvtetoLogoScreen(string aUiComponentIniName) : base(aUiComponentIniName)
		{
			throw new NotImplementedException();
		}

		public void Hide()
		{
			throw new NotImplementedException();
		}

		public void Unhide()
		{
			throw new NotImplementedException();
		}
	}
}
