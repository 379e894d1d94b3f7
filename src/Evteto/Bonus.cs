using System;

namespace Evteto
{
	/// <summary>
	/// The bonus popup ("crystal bonus"); SaveData starts it with a costume not yet bought
	/// (StartChimp). While it is active, UI taps are blocked (UiScreen.ObjectUpdate).
	/// </summary>
	public static class Bonus
	{
		public static void Initialise()
		{
			throw new NotImplementedException();
		}

		public static void Update()
		{
			throw new NotImplementedException();
		}

		public static void DoRender()
		{
			throw new NotImplementedException();
		}

		public static bool IsActive()
		{
			throw new NotImplementedException();
		}

		public static void Refresh()
		{
			throw new NotImplementedException();
		}

		public static void EnableNotifications(bool anEnable)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// aCostume is one of SaveData.IAP_COSTUMES_*.
		/// </summary>
		public static void StartChimp(int aCostume)
		{
			throw new NotImplementedException();
		}
	}
}
