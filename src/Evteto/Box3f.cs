/*
 * Axis-aligned 3D bounding box that Reset empties and Combine grows like the 2D one, but as a
 * class it is shared by reference.
 */
using Sce.PlayStation.Core;

namespace Evteto
{
	public class Box3f
	{
		/// <summary>
		/// Until Reset is called both corners are the zero vector, so Combine would still include
		/// the origin.
		/// </summary>
		public Vector3 m_min; 
		public Vector3 m_max;
		
		public void Reset()
		{
			m_min = new Vector3(float.MaxValue);
			m_max = new Vector3(float.MinValue);
		}
		
		public void Combine(Vector3 aVec)
		{
			m_min.X = System.Math.Min(m_min.X, aVec.X);
			m_min.Y = System.Math.Min(m_min.Y, aVec.Y);
			m_min.Z = System.Math.Min(m_min.Z, aVec.Z);
			m_max.X = System.Math.Max(m_max.X, aVec.X);
			m_max.Y = System.Math.Max(m_max.Y, aVec.Y);
			m_max.Z = System.Math.Max(m_max.Z, aVec.Z);
		}
		
		public void Combine(Box3f aSrcBox)
		{
			m_min.X = System.Math.Min(m_min.X, aSrcBox.m_min.X);
			m_min.Y = System.Math.Min(m_min.Y, aSrcBox.m_min.Y);
			m_min.Z = System.Math.Min(m_min.Z, aSrcBox.m_min.Z);
			m_max.X = System.Math.Max(m_max.X, aSrcBox.m_max.X);
			m_max.Y = System.Math.Max(m_max.Y, aSrcBox.m_max.Y);
			m_max.Z = System.Math.Max(m_max.Z, aSrcBox.m_max.Z);
		}
	}
}
