using System;
using Sce.PlayStation.Core;

namespace Evteto
{
	/// <summary>
	/// The aim pointer drawn while the player drags to launch (LaunchPointer): a line of dots
	/// from the compass ring round the monkey (Globals.m_compassRadius) out the way it will fly,
	/// one every Globals.m_compassSpacing, as long as the power makes it (up to
	/// Globals.m_compassLength more). It reports the angle and power of the aim, fades up while
	/// aimed and down between aims.
	/// </summary>
	public class PointerOverlay
	{
		/// <summary>
		/// Width of a dot, UI units.
		/// </summary>
		private const float DOT_SIZE = 4.0f;

		private Vector2 m_pos;
		private Vector2 m_dir;
		private float m_length;
		private float m_alpha;
		/// <summary>
		/// The launch preview's path while aimed (LaunchPointer.Preview), or null.
		/// </summary>
		private Vector2[] m_preview;

		/// <summary>
		/// A new direction at the length aimed last.
		/// </summary>
		public void Aim(Vector2 aPos, Vector2 aDir)
		{
			Aim(aPos, aDir, m_length);
		}

		/// <summary>
		/// Aims from aPos (the monkey on the screen) along the unit direction aDir; aLength is
		/// the drag's length, in UI units.
		/// </summary>
		public void Aim(Vector2 aPos, Vector2 aDir, float aLength)
		{
			m_pos = aPos;
			m_dir = aDir;
			m_length = aLength;
			m_alpha = Math.Min(1.0f, m_alpha + Globals.m_compassFadeUpSpeed * Globals.m_timeStep * Globals.m_timeTicks);
		}

		/// <summary>
		/// A dot at each of somePoints, screen positions, until the aim ends.
		/// </summary>
		public void Preview(Vector2[] somePoints)
		{
			m_preview = somePoints;
		}

		/// <summary>
		/// The shot is taken: the pointer keeps its aim and fades down; the preview goes.
		/// </summary>
		public void StopAiming()
		{
			m_preview = null;
		}

		/// <summary>
		/// The aim is dropped: the pointer goes at once.
		/// </summary>
		public void CancelAiming()
		{
			m_length = 0.0f;
			m_alpha = 0.0f;
			m_preview = null;
		}

		public void FadeDown()
		{
			m_alpha = Math.Max(0.0f, m_alpha - Globals.m_compassFadeDownSpeed * Globals.m_timeStep * Globals.m_timeTicks);
		}

		/// <summary>
		/// Degrees from the screen's x axis towards its y axis (down), 0 to 360.
		/// </summary>
		public float GetAngle()
		{
			float angle = Utils.RadiansToDegrees((float)Math.Atan2(m_dir.Y, m_dir.X));
			return (angle < 0.0f) ? angle + 360.0f : angle;
		}

		/// <summary>
		/// 0 to 1: the drag's length over Globals.m_compassLength.
		/// </summary>
		public float GetPower()
		{
			return Utils.Clamp(0.0f, m_length / Globals.m_compassLength, 1.0f);
		}

		public bool IsVisible()
		{
			return m_alpha > 0.0f;
		}

		public void DoRender()
		{
			uint colour = Utils.MAKE_RGBA(255, 255, 255, (uint)(m_alpha * 255.0f));
			if (m_preview != null)
			{
				Vector2 half = new Vector2(DOT_SIZE * 0.5f, DOT_SIZE * 0.5f);
				for (int i = 0; i < m_preview.Length; i++)
				{
					Render.Quad2D.Add(m_preview[i] - half, m_preview[i] + half, colour);
				}
			}
			AddDots(m_pos, m_dir, GetPower(), colour);
		}

		public void Dispose()
		{
		}

		/// <summary>
		/// Queues the dots of a pointer from aPos along aDir at aPower, in aColour, and draws them.
		/// </summary>
		public static void AddDots(Vector2 aPos, Vector2 aDir, float aPower, uint aColour)
		{
			Vector2 half = new Vector2(DOT_SIZE * 0.5f, DOT_SIZE * 0.5f);
			float end = Globals.m_compassRadius + aPower * Globals.m_compassLength;
			for (float distance = Globals.m_compassRadius; distance <= end; distance += Globals.m_compassSpacing)
			{
				Vector2 dot = aPos + aDir * distance;
				Render.Quad2D.Add(dot - half, dot + half, aColour);
			}
			Render.Quad2D.DoRender(Mat44.Identity(), true);
		}
	}
}
