using System;

namespace Evteto
{
	/// <summary>
	/// Builds the game objects of one tier file into the map.
	/// </summary>
	public static class Tier
	{
		public static void Load(string aName, MapConfig aConfig, uint aRemix)
		{
			throw new NotImplementedException();
		}
	}
}
