using System;
using Box2D.XNA;

namespace Physics
{
	/// <summary>
	/// The game's handle on a Box2D body.
	/// </summary>
	public class Body
	{
		private b2Body m_body;

		public Body(b2Body aBody)
		{
			m_body = aBody;
		}

		public b2Body GetBody()
		{
			return m_body;
		}
	}
}
