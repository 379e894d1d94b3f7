// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Vector3: a mutable struct of three
// floats with the members the game calls.

namespace Sce.PlayStation.Core
{
	public struct Vector3
	{
		public float X;
		public float Y;
		public float Z;

		public static readonly Vector3 Zero = new Vector3(0.0f, 0.0f, 0.0f);

		public Vector3(float aValue)
		{
			X = aValue;
			Y = aValue;
			Z = aValue;
		}

		public Vector3(float anX, float aY, float aZ)
		{
			X = anX;
			Y = aY;
			Z = aZ;
		}
	}
}
