/*
 * Vector helpers: component copies and a 2D affine transform by a Mat44.
 */
using Sce.PlayStation.Core;
using Sce.PlayStation.Core.Environment;
using Sce.PlayStation.Core.Graphics;

namespace Evteto
{
	public static class Extensions
	{
		public static Vector2 Clone(this Vector2 v)
		{
			return new Vector2(v.X, v.Y);
		}

		public static Vector2 Vector2Transform(this Vector2 v, Mat44 aMatrix)
		{
		    float x = v.X;
		    float y = v.Y;
			// Row-vector convention: x scales row 0, y scales row 1 and row 3 adds the
			// translation; Z and W take no part.
			v.X = x * aMatrix.r00() + y * aMatrix.r10() + aMatrix.r30();
		    v.Y = x * aMatrix.r01() + y * aMatrix.r11() + aMatrix.r31();
			return v;
		}

		public static void Vector2Transform(ref float x, ref float y, ref Mat44 aMatrix)
		{
		    // Originals are held because x is overwritten before y is computed from it.
		    float lHoldX = x;
		    float lHoldY = y;
		    x = lHoldX * aMatrix.m_row0.X + lHoldY * aMatrix.m_row1.X + aMatrix.m_row3.X;
		    y = lHoldX * aMatrix.m_row0.Y + lHoldY * aMatrix.m_row1.Y + aMatrix.m_row3.Y;
		}

		public static Vector4 Clone(this Vector4 v)
		{
			return new Vector4(v.X, v.Y, v.Z, v.W);
		}
	}
}
