using System;
using Sce.PlayStation.Core;

namespace Evteto
{
	/// <summary>
	/// Marker of the last aim (LaunchPointer.LastAim): the previous shot's pointer, drawn faint
	/// from where the monkey is aimed now, so the player can aim against it. It shows at full
	/// strength when set and fades down between aims.
	/// </summary>
	public class PointerLastOverlay
	{
		/// <summary>
		/// Its strength against the live pointer's.
		/// </summary>
		private const float ALPHA_SCALE = 0.4f;

		private Vector2 m_pos;
		private Vector2 m_dir;
		private float m_length;
		private float m_alpha;

		public void Update()
		{
			m_alpha = Math.Max(0.0f, m_alpha - Globals.m_compassFadeDownSpeed * Globals.m_timeStep * Globals.m_timeTicks);
		}

		/// <summary>
		/// The last aim, along the unit direction aDir with a drag of aLength, shown from aPos.
		/// </summary>
		public void Update(Vector2 aPos, Vector2 aDir, float aLength)
		{
			m_pos = aPos;
			m_dir = aDir;
			m_length = aLength;
			m_alpha = 1.0f;
		}

		public bool IsVisible()
		{
			return m_alpha > 0.0f;
		}

		public void DoRender()
		{
			float power = Utils.Clamp(0.0f, m_length / Globals.m_compassLength, 1.0f);
			PointerOverlay.AddDots(m_pos, m_dir, power, Utils.MAKE_RGBA(255, 255, 255, (uint)(m_alpha * ALPHA_SCALE * 255.0f)));
		}

		public void Dispose()
		{
		}
	}
}
