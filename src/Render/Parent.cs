/*
 * Holds a shared transform for child sprites, plus parallax settings, and stamps the render frame
 * whenever the transform changes. HasUpdated is true only during the frame in which SetUpdated (or
 * the constructor) last ran, so children can tell whether to rebuild that frame.
 */
namespace Render
{
	public class Parent
	{
		public Evteto.Mat44 m_matrix;

		private uint m_frameIndex;

		private bool m_parallax;

		private float m_parallaxX;

		private float m_parallaxY;

		public Parent()
		{
			m_frameIndex = Evteto.App.Manager.RenderFrame();
			m_parallax = false;
			m_matrix = default(Evteto.Mat44);
			m_matrix.SetIdentity();
		}

		public bool HasUpdated()
		{
			return m_frameIndex == Evteto.App.Manager.RenderFrame();
		}

		public uint GetFrameIndex()
		{
			return m_frameIndex;
		}

		public void SetUpdated()
		{
			m_frameIndex = Evteto.App.Manager.RenderFrame();
		}

		public void ClearParallax()
		{
			m_parallax = false;
		}

		/// <summary>
		/// Turns parallax on and zeroes the offsets; the two-argument overload sets offsets but
		/// leaves the flag alone.
		/// </summary>
		public void SetParallax()
		{
			m_parallax = true;
			m_parallaxX = 0f;
			m_parallaxY = 0f;
		}

		public void SetParallax(float aX, float aY)
		{
			m_parallaxX = aX;
			m_parallaxY = aY;
		}

		public bool IsParallaxing()
		{
			return m_parallax;
		}

		public float GetParallaxX()
		{
			return m_parallaxX;
		}

		public float GetParallaxY()
		{
			return m_parallaxY;
		}
	}
}
