using System;

namespace Evteto
{
	/// <summary>
	/// How far an object gives when the monkey lands on it, from the definition's rebound values.
	/// </summary>
	public class Rebound
	{
		public void Init(float aMax, float aScale)
		{
			throw new NotImplementedException();
		}
	}
}
