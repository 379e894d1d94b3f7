using System;

namespace Evteto
{
	/// <summary>
	/// The in-game HUD screen: its back button, banana count and gems. Callers that may run
	/// outside the game check Instance() for null.
	/// </summary>
	public class HudScreen
	{
		/// <summary>
		/// The HUD that exists while a level plays; null in the front end.
		/// </summary>
		private static HudScreen s_instance = null;

		public static HudScreen Instance()
		{
			return s_instance;
		}

		public void EnableButton(bool anEnable)
		{
			throw new NotImplementedException();
		}

		public void SetButtonSolid(bool aSolid)
		{
			throw new NotImplementedException();
		}

		public void EnableGems(bool anEnable)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// aChanged is true when the banana count has just changed (Cash.cs).
		/// </summary>
		public void EnableNana(bool anEnable, bool aChanged)
		{
			throw new NotImplementedException();
		}
	}
}
