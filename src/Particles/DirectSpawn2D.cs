using System;
using Sce.PlayStation.Core;

namespace Particles
{
	/// <summary>
	/// Settings of one particle spawned straight into an Instance2D. Callers call Initialise and
	/// then set the fields they need; Spawn copies them, so one DirectSpawn2D can spawn many.
	/// Units: m_pos in the instance's space, m_dir in units a millisecond, m_gravity added to
	/// m_dir.Y and m_rotVel (degrees) to the rotation every 1/60 s, m_lifeTime in seconds,
	/// m_fadeStart the seconds of fading in after the spawn and m_fadeEnd the seconds of fading
	/// out before the end of life, m_scale times the frame's size, m_frameIndex as AddFrame
	/// returned it.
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

		/// <summary>
		/// A still, unfaded particle of the first frame at full size, living one second.
		/// </summary>
		public void Initialise()
		{
			m_pos = Vector2.Zero;
			m_dir = Vector2.Zero;
			m_scale = 1.0f;
			m_lifeTime = 1.0f;
			m_fadeStart = 0.0f;
			m_fadeEnd = 0.0f;
			m_gravity = 0.0f;
			m_rotVel = 0.0f;
			m_frameIndex = 0;
		}
	}
}
