/*
 * Per-spline pickup bookkeeping, stored in bytes and a 16-bit mask.
 */
namespace Evteto
{
	public class MapSpline
	{
		public byte m_current;

		public byte m_total;

		public byte m_magnet;

		public byte m_magnetIndex;

		public byte m_magnetLast;

		public byte m_collectedCount;

		public ushort m_collectedMask;
	}
}
