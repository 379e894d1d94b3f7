using System;
using Sce.PlayStation.Core;

namespace Particles
{
	/// <summary>
	/// Settings of one particle spawned straight into an Instance2D. Callers call Initialise and
	/// then set the fields they need.
	/// </summary>
	public class DirectSpawn2D
	{
		public Vector2 m_pos;
		public Vector2 m_dir;
		public float m_scale;
		public float m_lifeTime;
		public float m_fadeStart;
		public float m_fadeEnd;
		public float m_gravity;
		public float m_rotVel;
		public int m_frameIndex;

		public void Initialise()
		{
			throw new NotImplementedException();
		}
	}
}
