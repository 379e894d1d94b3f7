// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Matrix4: sixteen floats, Mij being
// column i, row j. The game only builds it and hands it to ShaderProgram.SetUniformValue.

namespace Sce.PlayStation.Core
{
	public struct Matrix4
	{
		public float M11, M12, M13, M14;
		public float M21, M22, M23, M24;
		public float M31, M32, M33, M34;
		public float M41, M42, M43, M44;

		/// <summary>
		/// Takes the values column by column: the first four are column X.
		/// </summary>
		public Matrix4(float aM11, float aM12, float aM13, float aM14,
			float aM21, float aM22, float aM23, float aM24,
			float aM31, float aM32, float aM33, float aM34,
			float aM41, float aM42, float aM43, float aM44)
		{
			M11 = aM11; M12 = aM12; M13 = aM13; M14 = aM14;
			M21 = aM21; M22 = aM22; M23 = aM23; M24 = aM24;
			M31 = aM31; M32 = aM32; M33 = aM33; M34 = aM34;
			M41 = aM41; M42 = aM42; M43 = aM43; M44 = aM44;
		}

		public Matrix4(Vector4 aColumnX, Vector4 aColumnY, Vector4 aColumnZ, Vector4 aColumnW)
			: this(aColumnX.X, aColumnX.Y, aColumnX.Z, aColumnX.W,
				aColumnY.X, aColumnY.Y, aColumnY.Z, aColumnY.W,
				aColumnZ.X, aColumnZ.Y, aColumnZ.Z, aColumnZ.W,
				aColumnW.X, aColumnW.Y, aColumnW.Z, aColumnW.W)
		{
		}
	}
}
