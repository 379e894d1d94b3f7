using System;

namespace Evteto
{
	/// <summary>
	/// How far an object gives when the monkey lands on it, from the definition's rebound values
	/// (the "rebound = scale, max" line of the objects file). Every GameObj has one.
	/// </summary>
	public class Rebound
	{
		private float m_max;
		private float m_scale;

		public void Init(float aMax, float aScale)
		{
			m_max = aMax;
			m_scale = aScale;
		}
	}
}
