// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Vector2: a mutable struct of two
// floats with the members the game calls.
using System;

namespace Sce.PlayStation.Core
{
	public struct Vector2
	{
		public float X;
		public float Y;

		public static readonly Vector2 Zero = new Vector2(0.0f, 0.0f);
		public static readonly Vector2 One = new Vector2(1.0f, 1.0f);

		public Vector2(float aValue)
		{
			X = aValue;
			Y = aValue;
		}

		public Vector2(float anX, float aY)
		{
			X = anX;
			Y = aY;
		}

		public float LengthSquared()
		{
			return X * X + Y * Y;
		}

		/// <summary>
		/// Returns a copy turned counter-clockwise (for y up) by aRadians; this vector is unchanged.
		/// </summary>
		public Vector2 Rotate(float aRadians)
		{
			float lCos = MathF.Cos(aRadians);
			float lSin = MathF.Sin(aRadians);
			return new Vector2(lCos * X - lSin * Y, lSin * X + lCos * Y);
		}

		public static Vector2 operator +(Vector2 aLeft, Vector2 aRight)
		{
			return new Vector2(aLeft.X + aRight.X, aLeft.Y + aRight.Y);
		}

		public static Vector2 operator -(Vector2 aLeft, Vector2 aRight)
		{
			return new Vector2(aLeft.X - aRight.X, aLeft.Y - aRight.Y);
		}

		/// <summary>
		/// Component-wise product.
		/// </summary>
		public static Vector2 operator *(Vector2 aLeft, Vector2 aRight)
		{
			return new Vector2(aLeft.X * aRight.X, aLeft.Y * aRight.Y);
		}

		public static Vector2 operator *(Vector2 aVector, float aScale)
		{
			return new Vector2(aVector.X * aScale, aVector.Y * aScale);
		}

		public static Vector2 operator *(float aScale, Vector2 aVector)
		{
			return new Vector2(aVector.X * aScale, aVector.Y * aScale);
		}

		/// <summary>
		/// Component-wise quotient.
		/// </summary>
		public static Vector2 operator /(Vector2 aLeft, Vector2 aRight)
		{
			return new Vector2(aLeft.X / aRight.X, aLeft.Y / aRight.Y);
		}
	}
}
