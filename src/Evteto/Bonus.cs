using System;

namespace Evteto
{
	/// <summary>
	/// The bonus popup ("crystal bonus"); SaveData starts it with a costume not yet bought
	/// (StartChimp). While it is active, UI taps are blocked (UiScreen.ObjectUpdate).
	/// </summary>
	public static class Bonus
	{
		private static bool s_active;
		private static bool s_notifications;

		public static void Initialise()
		{
			s_active = false;
			s_notifications = false;
		}

		/// <summary>
		/// Nothing shows until StartChimp offers a bonus.
		/// </summary>
		public static void Update()
		{
		}

		public static void DoRender()
		{
		}

		public static bool IsActive()
		{
			return s_active;
		}

		/// <summary>
		/// Called after a language change; no bonus text is showing to refresh.
		/// </summary>
		public static void Refresh()
		{
		}

		/// <summary>
		/// The main menu allows the offer to show once it has faded in.
		/// </summary>
		public static void EnableNotifications(bool anEnable)
		{
			s_notifications = anEnable;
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
