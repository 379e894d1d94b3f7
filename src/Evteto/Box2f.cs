/*
 * Axis-aligned 2D bounding box that Reset empties and Combine grows by points or boxes. As a
 * struct it is copied on assignment and when passed, so Combine must run on the variable that is
 * kept.
 */
using Sce.PlayStation.Core;

namespace Evteto
{
	public struct Box2f
	{
		public Vector2 m_min; 
		public Vector2 m_max;
		
		public void Reset()
		{
			// Inverted extremes let the first Combine set both corners to the combined value.
			m_min = new Vector2(float.MaxValue);
			m_max = new Vector2(float.MinValue);
		}
		
		public void Combine(Vector2 aVec)
		{
			m_min.X = System.Math.Min(m_min.X, aVec.X);
			m_min.Y = System.Math.Min(m_min.Y, aVec.Y);
			m_max.X = System.Math.Max(m_max.X, aVec.X);
			m_max.Y = System.Math.Max(m_max.Y, aVec.Y);
		}

		public void Combine(Box2f aSrcBox)
		{
			m_min.X = System.Math.Min(m_min.X, aSrcBox.m_min.X);
			m_min.Y = System.Math.Min(m_min.Y, aSrcBox.m_min.Y);
			m_max.X = System.Math.Max(m_max.X, aSrcBox.m_max.X);
			m_max.Y = System.Math.Max(m_max.Y, aSrcBox.m_max.Y);
		}

		public float Radius()
		{
			// Largest absolute coordinate of either corner; min (-3,1) and max (2,5) give
			// max(3,1)=3 and max(2,5)=5, so 5.
			float lMinMaxX = System.Math.Max(System.Math.Abs(m_min.X), System.Math.Abs(m_min.Y));
			float lMinMaxY = System.Math.Max(System.Math.Abs(m_max.X), System.Math.Abs(m_max.Y));
			return System.Math.Max(lMinMaxX, lMinMaxY);
		}

		public bool Overlap(Box2f aOtherBox)
		{
			// Strict comparisons, so boxes that only share an edge do not overlap.
			return m_min.X < aOtherBox.m_max.X && m_max.X > aOtherBox.m_min.X &&
			      m_min.Y < aOtherBox.m_max.Y && m_max.Y > aOtherBox.m_min.Y;
		}

		public bool IsInside(Vector2 aPos)
		{
			// Min edges are inclusive and max edges exclusive, so a point on the max edge is
			// outside.
			return (aPos.X >= m_min.X && aPos.X < m_max.X &&
		        	aPos.Y >= m_min.Y && aPos.Y < m_max.Y);
		}
	}
}
