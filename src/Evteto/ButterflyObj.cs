using System;

namespace Evteto
{
	/// <summary>
	/// Butterflies gained by opening flowers.
	/// </summary>
	public class ButterflyObj
	{
		public static void DestroyAll()
		{
			throw new NotImplementedException();
		}

		public static void Gain(int aCount)
		{
			throw new NotImplementedException();
		}
	}
}
