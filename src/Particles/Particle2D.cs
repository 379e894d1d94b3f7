using System;
using Sce.PlayStation.Core;
using Evteto;
using Render;

namespace Particles
{
	/// <summary>
	/// One live particle of an Instance2D, moved and faded as DirectSpawn2D describes.
	/// </summary>
	public class Particle2D
	{
		public const float MS_PER_SECOND = 1000.0f;
		public const float TICKS_PER_SECOND = 60.0f;

		public Vector2 m_pos;
		public Vector2 m_dir;
		public float m_scale;
		public float m_lifeTime;
		public float m_fadeStart;
		public float m_fadeEnd;
		public float m_gravity;
		public float m_rotVel;
		public int m_frameIndex;
		public float m_age;
		public float m_rotation;

		public Particle2D(DirectSpawn2D aSpawn)
		{
			m_pos = aSpawn.m_pos;
			m_dir = aSpawn.m_dir;
			m_scale = aSpawn.m_scale;
			m_lifeTime = aSpawn.m_lifeTime;
			m_fadeStart = aSpawn.m_fadeStart;
			m_fadeEnd = aSpawn.m_fadeEnd;
			m_gravity = aSpawn.m_gravity;
			m_rotVel = aSpawn.m_rotVel;
			m_frameIndex = aSpawn.m_frameIndex;
			m_age = 0.0f;
			m_rotation = 0.0f;
		}

		/// <summary>
		/// Ages the particle by aTime seconds and moves it; false once its life is over.
		/// </summary>
		public bool Update(float aTime)
		{
			m_age += aTime;
			if (m_age >= m_lifeTime)
			{
				return false;
			}
			m_pos += m_dir * (aTime * MS_PER_SECOND);
			m_dir.Y += m_gravity * aTime * TICKS_PER_SECOND;
			m_rotation += m_rotVel * aTime * TICKS_PER_SECOND;
			return true;
		}

		/// <summary>
		/// 0..1: rises over m_fadeStart seconds after the spawn, falls over the last m_fadeEnd
		/// seconds of life.
		/// </summary>
		public float GetAlpha()
		{
			float alpha = 1.0f;
			if (m_fadeStart > 0.0f && m_age < m_fadeStart)
			{
				alpha = m_age / m_fadeStart;
			}
			float left = m_lifeTime - m_age;
			if (m_fadeEnd > 0.0f && left < m_fadeEnd)
			{
				alpha = Math.Min(alpha, left / m_fadeEnd);
			}
			return Math.Max(0.0f, Math.Min(1.0f, alpha));
		}

		/// <summary>
		/// Queues the frame's quad, scaled, turned and placed at m_pos (then put through the
		/// parent's matrix when there is one), into the UI batch as Sprite.DoRender does.
		/// </summary>
		public void DoRender(TexturePage.Frame aFrame, Parent aParent)
		{
			float s = (float)Math.Sin(Utils.DegreesToRadians(m_rotation));
			float c = (float)Math.Cos(Utils.DegreesToRadians(m_rotation));
			Vector2 tl = aFrame.m_offset * m_scale;
			Vector2 br = tl + aFrame.m_size * m_scale;
			uint colour = Utils.MAKE_RGBA(255, 255, 255, (uint)(GetAlpha() * 255.0f));

			UiScreen.SetFontTexture(aFrame.m_texture);
			AddVert(tl.X, tl.Y, s, c, aParent, aFrame.m_uv0.X, aFrame.m_uv0.Y, colour);
			AddVert(br.X, tl.Y, s, c, aParent, aFrame.m_uv1.X, aFrame.m_uv0.Y, colour);
			AddVert(tl.X, br.Y, s, c, aParent, aFrame.m_uv0.X, aFrame.m_uv1.Y, colour);
			AddVert(br.X, br.Y, s, c, aParent, aFrame.m_uv1.X, aFrame.m_uv1.Y, colour);
		}

		private void AddVert(float anX, float aY, float aSin, float aCos, Parent aParent, float aU, float aV, uint aColour)
		{
			float x = anX * aCos - aY * aSin + m_pos.X;
			float y = anX * aSin + aY * aCos + m_pos.Y;
			if (aParent != null)
			{
				Extensions.Vector2Transform(ref x, ref y, ref aParent.m_matrix);
			}
			UiScreen.AddBatchVert(x, y, aU, aV, aColour);
		}
	}
}
