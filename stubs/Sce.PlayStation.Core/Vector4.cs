// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Vector4: a mutable struct of four
// floats with the members the game calls. R, G, B, A name the same four values as X, Y, Z, W.

namespace Sce.PlayStation.Core
{
	public struct Vector4
	{
		public float X;
		public float Y;
		public float Z;
		public float W;

		public Vector4(float anX, float aY, float aZ, float aW)
		{
			X = anX;
			Y = aY;
			Z = aZ;
			W = aW;
		}

		public Vector4(Vector3 anXyz, float aW)
		{
			X = anXyz.X;
			Y = anXyz.Y;
			Z = anXyz.Z;
			W = aW;
		}

		public float R { get { return X; } set { X = value; } }
		public float G { get { return Y; } set { Y = value; } }
		public float B { get { return Z; } set { Z = value; } }
		public float A { get { return W; } set { W = value; } }

		public static Vector4 operator +(Vector4 aLeft, Vector4 aRight)
		{
			return new Vector4(aLeft.X + aRight.X, aLeft.Y + aRight.Y, aLeft.Z + aRight.Z, aLeft.W + aRight.W);
		}

		public static Vector4 operator -(Vector4 aLeft, Vector4 aRight)
		{
			return new Vector4(aLeft.X - aRight.X, aLeft.Y - aRight.Y, aLeft.Z - aRight.Z, aLeft.W - aRight.W);
		}

		public static Vector4 operator *(Vector4 aVector, float aScale)
		{
			return new Vector4(aVector.X * aScale, aVector.Y * aScale, aVector.Z * aScale, aVector.W * aScale);
		}

		public static Vector4 operator /(Vector4 aVector, float aDivisor)
		{
			return new Vector4(aVector.X / aDivisor, aVector.Y / aDivisor, aVector.Z / aDivisor, aVector.W / aDivisor);
		}

		/// <summary>
		/// Exact comparison of each component, no tolerance.
		/// </summary>
		public static bool operator ==(Vector4 aLeft, Vector4 aRight)
		{
			return aLeft.X == aRight.X && aLeft.Y == aRight.Y && aLeft.Z == aRight.Z && aLeft.W == aRight.W;
		}

		public static bool operator !=(Vector4 aLeft, Vector4 aRight)
		{
			return !(aLeft == aRight);
		}

		public override bool Equals(object anOther)
		{
			return anOther is Vector4 && this == (Vector4)anOther;
		}

		public override int GetHashCode()
		{
			return System.HashCode.Combine(X, Y, Z, W);
		}
	}
}
