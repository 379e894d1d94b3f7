using System;

namespace Evteto
{
	/// <summary>
	/// The "achievement unlocked" popups; Add queues one with the achievement's name.
	/// </summary>
	public static class AchievementBox
	{
		public static void Add(string aText)
		{
			throw new NotImplementedException();
		}

		public static void Refresh()
		{
			throw new NotImplementedException();
		}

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
	}
}
