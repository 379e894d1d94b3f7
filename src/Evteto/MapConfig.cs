/*
 * Holds the per-tier or per-background placement and fog settings that Load fills before each
 * build. GetFogBlend maps depth linearly between the near and far distances, clamped: near 100,
 * far 300 and strengths 0.2 to 0.8 give 0.5 at depth 200.
 */
namespace Evteto
{
	public class MapConfig
	{
		public float m_xOffset;

		public float m_yOffset;

		public uint m_colour;

		public bool m_flipTierX;

		public bool m_fogEnabled;

		public float m_fogNearStrength;

		public float m_fogFarStrength;

		public float m_fogNearDistance;

		public float m_fogFarDistance;

		public float GetFogBlend(float aDepth)
		{
			float result = 0f;
			if (m_fogEnabled)
			{
				result = aDepth;
				result -= m_fogNearDistance;
				result /= m_fogFarDistance - m_fogNearDistance;
				result = Utils.Clamp(0f, result, 1f);
				result = m_fogNearStrength + result * (m_fogFarStrength - m_fogNearStrength);
			}
			return result;
		}
	}
}
