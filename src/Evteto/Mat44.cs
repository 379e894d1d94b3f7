////////////////////////////////////////////////////////////////////////////////
//                         Mat44.cs
////////////////////////////////////////////////////////////////////////////////

using System; 
using Sce.PlayStation.Core; 
 
namespace Evteto
{ 
    /// <summary>
    /// Stores a 4x4 matrix as four row vectors, with points treated as row vectors multiplied on
    /// the left. Rows 0 to 2 act as the right, up and front axes, and row 3 holds the translation.
    /// A default-constructed Mat44 is all zeros under C# struct rules, not identity, so use
    /// Identity() or SetIdentity() when a neutral start is needed.
    /// </summary>
    public struct Mat44  
    { 
        /// <summary>
        /// Row 0 of the matrix. The four row fields hold all sixteen entries, and the struct keeps
        /// no other state.
        /// </summary>
        public Vector4 m_row0;
        public Vector4 m_row1;
        public Vector4 m_row2;
        /// <summary>
        /// Translation row. Multiply, MultiplyEquals and the nonzero-determinant path of Invert set
        /// its W to 1 and set the W of rows 0 to 2 to 0.
        /// </summary>
        public Vector4 m_row3;

		/// <summary>
		/// Builds a zeroed struct and fills it through SetIdentity, so each call returns a separate
		/// identity value.
		/// </summary>
		public static Mat44 Identity() 
		{ 
            Mat44 mat44 = new Mat44(); 
			mat44.SetIdentity(); 
			return mat44; 
		} 
 
        // Constructors 
		public Mat44(Mat44 aMat) 
	    { 
			m_row0 = aMat.m_row0.Clone(); 
			m_row1 = aMat.m_row1.Clone(); 
			m_row2 = aMat.m_row2.Clone(); 
			m_row3 = aMat.m_row3.Clone(); 
	    } 
 
	    /// <summary>
	    /// Takes the four rows as given, in order, with no normalization or W adjustment. The
	    /// caller decides whether row 3 carries W = 1.
	    /// </summary>
	    public Mat44(Vector4 aRight, Vector4 aUp, Vector4 aFront, Vector4 aPos)  
	    { 
			m_row0 = aRight; 
			m_row1 = aUp; 
			m_row2 = aFront; 
			m_row3 = aPos; 
	    } 
 
	    /// <summary>
	    /// Arguments are read row by row: the first four fill row 0 as X, Y, Z, W, the next four
	    /// fill row 1, and so on. aPosX to aPosZ therefore become the translation.
	    /// </summary>
	    public Mat44(float aRightX, float aRightY, float aRightZ, float aRightW, 
			    float aUpX,    float aUpY,    float aUpZ,    float aUpW, 
			    float aFrontX, float aFrontY, float aFrontZ, float aFrontW, 
			    float aPosX,   float aPosY,   float aPosZ,   float aPosW)  
	    { 
			m_row0 = new Vector4(aRightX, aRightY, aRightZ, aRightW); 
			m_row1 = new Vector4(aUpX,    aUpY,    aUpZ,    aUpW); 
			m_row2 = new Vector4(aFrontX, aFrontY, aFrontZ, aFrontW); 
			m_row3 = new Vector4(aPosX,   aPosY,   aPosZ,   aPosW); 
	    } 
 
		/// <summary>
		/// The named getters are aliases of the row getters: Right is row 0, Up is row 1, Front is
		/// row 2 and Pos is row 3.
		/// </summary>
		public Vector4 GetRow0()										{ return m_row0; } 
		public Vector4 GetRow1()										{ return m_row1; } 
		public Vector4 GetRow2()										{ return m_row2; } 
		public Vector4 GetRow3()										{ return m_row3; } 
		public Vector4 GetRight()										{ return m_row0; } 
		public Vector4 GetUp()											{ return m_row1; } 
		public Vector4 GetFront()										{ return m_row2; } 
		public Vector4 GetPos()											{ return m_row3; } 
 
		/// <summary>
		/// Setters replace a whole row. The SetTranslate overloads use SetPos to place the
		/// translation after resetting to identity.
		/// </summary>
		public void SetRow0(Vector4 aRow)								{ m_row0 = aRow; } 
	    public void SetRow1(Vector4 aRow)								{ m_row1 = aRow; } 
		public void SetRow2(Vector4 aRow)								{ m_row2 = aRow; } 
		public void SetRow3(Vector4 aRow)								{ m_row3 = aRow; } 
		public void SetRight(Vector4 aRight)							{ m_row0 = aRight; } 
		public void SetUp(Vector4 aUp)									{ m_row1 = aUp; } 
		public void SetFront(Vector4 aFront)							{ m_row2 = aFront; } 
		public void SetPos(Vector4 aPos)								{ m_row3 = aPos; } 
 
        // For non-prefixed matrix array elements or member variables 
        public float r00()                                              { return m_row0.X; } 
        /// <summary>
        /// In rNM the first digit is the row and the second is the column, so r01 is row 0's Y and
        /// r30 is the X of the translation row.
        /// </summary>
        public float r01()                                              { return m_row0.Y; } 
        public float r02()                                              { return m_row0.Z; } 
        public float r03()                                              { return m_row0.W; } 
 
        public float r10()                                              { return m_row1.X; } 
        public float r11()                                              { return m_row1.Y; } 
        public float r12()                                              { return m_row1.Z; } 
        public float r13()                                              { return m_row1.W; } 
 
        public float r20()                                              { return m_row2.X; } 
        public float r21()                                              { return m_row2.Y; } 
        public float r22()                                              { return m_row2.Z; } 
        public float r23()                                              { return m_row2.W; } 
 
        public float r30()                                              { return m_row3.X; } 
        public float r31()                                              { return m_row3.Y; } 
        public float r32()                                              { return m_row3.Z; } 
        public float r33()                                              { return m_row3.W; } 





        // Functions for transforming a matrix
        // Some member functions come in two flavors, one where only a Source
        // matrix is supplied and the current Mat44 object is the destination, and a
        // second one where the destination matrix is explicitly supplied in the
        // (necessary) last argument.
        public Mat44 Transpose() 
        { 
            // Every new row reads a column across all four old rows, so all four are built into
            // locals before any field is overwritten. Writing m_row0 first would corrupt the
            // values still needed for rows 1 to 3.
            Vector4 row0 = new Vector4(m_row0.X, m_row1.X, m_row2.X, m_row3.X);  
            Vector4 row1 = new Vector4(m_row0.Y, m_row1.Y, m_row2.Y, m_row3.Y);  
            Vector4 row2 = new Vector4(m_row0.Z, m_row1.Z, m_row2.Z, m_row3.Z);  
            Vector4 row3 = new Vector4(m_row0.W, m_row1.W, m_row2.W, m_row3.W);  
 
            m_row0 = row0;
            m_row1 = row1;
            m_row2 = row2;
            m_row3 = row3;
 
            // Since Mat44 is a struct, this returns a copy of the transposed matrix, and the
            // instance it was called on has been transposed as well.
            return this; 
        } 
 
        /// <summary>
        /// Leaves this matrix as it is and writes the transpose into the caller's variable through
        /// ref.
        /// </summary>
        public void Transpose(ref Mat44 aDestMatrix) 
        { 
            Vector4 row0 = new Vector4(m_row0.X, m_row1.X, m_row2.X, m_row3.X);  
            Vector4 row1 = new Vector4(m_row0.Y, m_row1.Y, m_row2.Y, m_row3.Y);  
            Vector4 row2 = new Vector4(m_row0.Z, m_row1.Z, m_row2.Z, m_row3.Z);  
            Vector4 row3 = new Vector4(m_row0.W, m_row1.W, m_row2.W, m_row3.W);  
 
            aDestMatrix.m_row0 = row0;
            aDestMatrix.m_row1 = row1;
            aDestMatrix.m_row2 = row2;
            aDestMatrix.m_row3 = row3;
        } 
 
 
        public Mat44 Invert() 
        { 
            // Treats the matrix as affine: only the upper 3x3 and the translation row are read,
            // and every W component of the input is ignored.
            Vector4 right, up, front, pos; 
 
            // right, up and front become the rows of the adjugate of the upper 3x3, with cofactors
            // placed transposed. For example, right.Y = m02*m21 - m01*m22 is the cofactor of
            // element (1,0).
            right.X = m_row1.Y * m_row2.Z - m_row1.Z * m_row2.Y;  
            right.Y = m_row0.Z * m_row2.Y - m_row0.Y * m_row2.Z;  
            right.Z = m_row0.Y * m_row1.Z - m_row0.Z * m_row1.Y;  
            right.W = 0.0f;  
 
            up.X = m_row1.Z * m_row2.X - m_row1.X * m_row2.Z;  
            up.Y = m_row0.X * m_row2.Z - m_row0.Z * m_row2.X;  
            up.Z = m_row0.Z * m_row1.X - m_row0.X * m_row1.Z;  
            up.W = 0.0f;  
 
            front.X = m_row1.X * m_row2.Y - m_row1.Y * m_row2.X;  
            front.Y = m_row0.Y * m_row2.X - m_row0.X * m_row2.Y;  
            front.Z = m_row0.X * m_row1.Y - m_row0.Y * m_row1.X;  
            front.W = 0.0f;  
 
            // Determinant by cofactor expansion along row 0, reusing right.X, up.X and front.X as
            // the row-0 cofactors.
            float det = m_row0.X * right.X + m_row0.Y * up.X + m_row0.Z * front.X;  
            // When det is zero the whole block is skipped and the matrix is returned unchanged. A
            // NaN det also fails this test, because comparisons with NaN are false.
            if (System.Math.Abs(det) > 0.0f)  
            {  
                float invDet = 1.0f / det;  
 
                // The adjugate divided by the determinant is the inverse of the 3x3. For a uniform
                // scale of 2, det is 8 and right.X is 4 before this step, so right.X becomes 0.5.
                right *= invDet;  
                up *= invDet;  
                front *= invDet;  
 
                // The new translation is minus the old translation times the inverted 3x3, with W
                // fixed at 1. For a pure translation by (1, 2, 3), the 3x3 is identity and det is
                // 1, so pos comes out as (-1, -2, -3, 1).
                pos = new Vector4(-(m_row3.X * right.X + m_row3.Y * up.X + m_row3.Z * front.X),  
                -(m_row3.X * right.Y + m_row3.Y * up.Y + m_row3.Z * front.Y),  
                -(m_row3.X * right.Z + m_row3.Y * up.Z + m_row3.Z * front.Z),  
                1.0f);  
 
                // Fields are written only after pos is computed, because pos still reads the old
                // m_row3.
                m_row0 = right;
                m_row1 = up;
                m_row2 = front;
                m_row3 = pos;
            }  
 
            return this; 
        } 
 
        /// <summary>
        /// Same computation as Invert(), but the result goes to aDestMatrix and this matrix is not
        /// modified. On a zero determinant aDestMatrix keeps whatever it held before.
        /// </summary>
        public void Invert(ref Mat44 aDestMatrix) 
        { 
            Vector4 right, up, front, pos; 
 
            right.X = m_row1.Y * m_row2.Z - m_row1.Z * m_row2.Y;  
            right.Y = m_row0.Z * m_row2.Y - m_row0.Y * m_row2.Z;  
            right.Z = m_row0.Y * m_row1.Z - m_row0.Z * m_row1.Y;  
            right.W = 0.0f;  
 
            up.X = m_row1.Z * m_row2.X - m_row1.X * m_row2.Z;  
            up.Y = m_row0.X * m_row2.Z - m_row0.Z * m_row2.X;  
            up.Z = m_row0.Z * m_row1.X - m_row0.X * m_row1.Z;  
            up.W = 0.0f;  
 
            front.X = m_row1.X * m_row2.Y - m_row1.Y * m_row2.X;  
            front.Y = m_row0.Y * m_row2.X - m_row0.X * m_row2.Y;  
            front.Z = m_row0.X * m_row1.Y - m_row0.Y * m_row1.X;  
            front.W = 0.0f;  
 
            float det = m_row0.X * right.X + m_row0.Y * up.X + m_row0.Z * front.X;  
            if (System.Math.Abs(det) > 0.0f)  
            {  
                float invDet = 1.0f / det;  
                right *= invDet;  
                up *= invDet;  
                front *= invDet;  
 
                pos = new Vector4(-(m_row3.X * right.X + m_row3.Y * up.X + m_row3.Z * front.X),  
                -(m_row3.X * right.Y + m_row3.Y * up.Y + m_row3.Z * front.Y),  
                -(m_row3.X * right.Z + m_row3.Y * up.Z + m_row3.Z * front.Z),  
                1.0f);  
 
                aDestMatrix.m_row0 = right;
                aDestMatrix.m_row1 = up;
                aDestMatrix.m_row2 = front;
                aDestMatrix.m_row3 = pos;
            }  
        } 
 
        public void Set( 
            Vector4 aRight, 
            Vector4 aUp, 
            Vector4 aFront, 
            Vector4 aPos)  
        { 
            // Four given vectors become the four rows of this matrix 
            m_row0 = aRight; 
            m_row1 = aUp; 
            m_row2 = aFront; 
            m_row3 = aPos; 
        } 
 
        public void Set( 
            float aRightX, float aRightY, float aRightZ, float aRightW, 
            float aUpX,    float aUpY,    float aUpZ,    float aUpW, 
            float aFrontX, float aFrontY, float aFrontZ, float aFrontW, 
            float aPosX,   float aPosY,   float aPosZ,   float aPosW)  
        { 
            // Same, but this time still need to construct 4 Vector4 objects 
            m_row0 = new Vector4(aRightX, aRightY, aRightZ, aRightW);  
            m_row1 = new Vector4(aUpX,    aUpY,    aUpZ,    aUpW);  
            m_row2 = new Vector4(aFrontX, aFrontY, aFrontZ, aFrontW);  
            m_row3 = new Vector4(aPosX,   aPosY,   aPosZ,   aPosW);  
        } 
 
        /// <summary>
        /// Writes only the 2D entries: the 2x2 linear part and the X/Y translation. All other
        /// entries keep their previous values, so on a fresh zeroed struct m_row2.Z and m_row3.W
        /// stay 0. Calling SetIdentity first gives a complete 2D transform.
        /// </summary>
        public void Set2D(float aR00, float aR01, float aR10, float aR11, float aR30, float aR31) 
        { 
	        m_row0.X = aR00; 
	        m_row0.Y = aR01; 
	        m_row1.X = aR10; 
	        m_row1.Y = aR11; 
	        m_row3.X = aR30; 
	        m_row3.Y = aR31; 
        } 
 
        /// <summary>
        /// Same as the six-argument form, plus the Z scale in m_row2.Z. m_row3.W and the remaining
        /// entries are still left untouched.
        /// </summary>
        public void Set2D(float aR00, float aR01, float aR10, float aR11, float aR30, float aR31, float aR22) 
        { 
	        m_row0.X = aR00; 
	        m_row0.Y = aR01; 
	        m_row1.X = aR10; 
	        m_row1.Y = aR11;
	        m_row2.Z = aR22;  
	        m_row3.X = aR30; 
	        m_row3.Y = aR31; 
        } 
 
        public void SetIdentity() 
        { 
            // Constructs the identity matrix 
            m_row0 = new Vector4(1.0f, 0.0f, 0.0f,  0.0f);
		    m_row1 = new Vector4(0.0f, 1.0f, 0.0f,  0.0f);
		    m_row2 = new Vector4(0.0f, 0.0f, 1.0f,  0.0f);
		    m_row3 = new Vector4(0.0f, 0.0f, 0.0f,  1.0f);
        } 
 
        public void SetTranslate(float aX, float aY, float aZ) 
        { 
            // Constructs a matrix that's purely a translation matrix.
            SetIdentity(); 
            SetPos(new Vector4(aX, aY, aZ, 1.0f)); 
        } 
 
        /// <summary>
        /// The Vector3 is widened with W = 1, so the translation row keeps its affine form.
        /// </summary>
        public void SetTranslate(Vector3 aVec) 
        { 
            SetIdentity(); 
            SetPos(new Vector4(aVec, 1.0f));
        } 
 
        /// <summary>
        /// The Vector4 is stored as given, including its W, so a W other than 1 ends up in
        /// m_row3.W.
        /// </summary>
        public void SetTranslate(Vector4 aVec) 
        { 
            SetIdentity(); 
            SetPos(aVec); 
        } 
 
        public void SetScale(float aXscale, float aYscale, float aZscale) 
        { 
            // Constructs a matrix that's purely a scale matrix. 
            m_row0 = new Vector4(aXscale, 0.0f, 0.0f, 0.0f);
		    m_row1 = new Vector4(0.0f, aYscale, 0.0f, 0.0f);
		    m_row2 = new Vector4(0.0f, 0.0f, aZscale, 0.0f);
		    // Row 3 stays (0, 0, 0, 1), so the result carries no translation. A zero scale factor
		    // gives a zero determinant, which Invert leaves unchanged.
		    m_row3 = new Vector4(0.0f, 0.0f, 0.0f, 1.0f); 
        } 
 
        public void SetRotation(float aXangle, float aYangle, float aZangle) 
        { 
            // Angles are in radians, as System.Math.Sin and Cos take them. Any earlier translation
            // is cleared by the rows below.
            float aSinX = (float)System.Math.Sin(aXangle);
            float aCosX = (float)System.Math.Cos(aXangle);
            float aSinY = (float)System.Math.Sin(aYangle);
            float aCosY = (float)System.Math.Cos(aYangle);
            float aSinZ = (float)System.Math.Sin(aZangle);
            float aCosZ = (float)System.Math.Cos(aZangle);
		    
            // Nice and easy with a rotation matrix.
            m_row0 = new Vector4(aCosY * aCosZ, aCosY * aSinZ, -aSinY, 0.0f);
            // The rows equal Rx·Ry·Rz in the row-vector convention, so a vector is rotated about X
            // first, then Y, then Z. With aZangle = π/2 and the other two angles at 0, row 0 is
            // about (0, 1, 0) and row 1 is (-1, 0, 0), turning the X axis into the Y axis.
            m_row1 = new Vector4(aSinX * aSinY * aCosZ - aCosX * aSinZ, aSinX * aSinY * aSinZ + aCosX * aCosZ, aSinX * aCosY, 0.0f);
            m_row2 = new Vector4(aCosX * aSinY * aCosZ + aSinX * aSinZ, aCosX * aSinY * aSinZ - aSinX * aCosZ, aCosX * aCosY, 0.0f);
            m_row3 = new Vector4(0.0f, 0.0f, 0.0f, 1.0f);
        } 
 
        public void SetOrtho(float aMinX, float aMaxX, float aMinY, float aMaxY, float aMinZ, float aMaxZ) 
        { 
	        // Sets this matrix to an orthographic perspective matrix
            float X = 2.0f / (aMaxX - aMinX); 
	        // X and Y map [min, max] to [-1, 1], while Z maps to [0, 1]. For aMinX = 0 and aMaxX =
	        // 640, X = 1/320 and W = -1, so x = 0 goes to -1 and x = 640 goes to 1. With aMinZ = 0
	        // and aMaxZ = 100, z = 100 goes to 1. Each max must differ from its min, or the float
	        // division gives infinity.
	        float Y = 2.0f / (aMaxY - aMinY); 
	        float Z = 1.0f / (aMaxZ - aMinZ); 
 
	        // W, V and U are the translation terms that shift the scaled range so its minimum
	        // lands on -1, or on 0 for Z.
	        float W = -(aMinX + aMaxX) * X / 2.0f; 
	        float V = -(aMinY + aMaxY) * Y / 2.0f; 
	        float U = -aMinZ * Z; 
 
	        m_row0 = new Vector4(X, 0.0f, 0.0f, 0.0f);
	        m_row1 = new Vector4(0.0f, Y, 0.0f, 0.0f);
	        m_row2 = new Vector4(0.0f, 0.0f, Z, 0.0f);
	        m_row3 = new Vector4(W, V, U,  1.0f); 
        } 
 
        // Unary negation
        public Mat44 Negate() 
        { 
	        // Every row is scaled, including row 3's W, so an affine input ends with m_row3.W =
	        // -1. The return value is a copy of the negated struct.
	        m_row0 *= -1.0f; 
	        m_row1 *= -1.0f;
	        m_row2 *= -1.0f;
	        m_row3 *= -1.0f;
	        return this; 
        } 
 
        // The Add/Minus/Multiply functions don't change either source matrix 
        // Whoever calls this function must figure out where to stash return value
        public static Mat44 Add( 
            Mat44 left, 
            Mat44 right)  
        { 
            // Component-wise sum of matching rows, W components included.
            return new Mat44( 
                left.m_row0 + right.m_row0, 
                left.m_row1 + right.m_row1, 
                left.m_row2 + right.m_row2, 
                left.m_row3 + right.m_row3  
                ); 
        } 
 
        public static Mat44 Minus( 
            Mat44 left, 
            Mat44 right)  
        { 
            return new Mat44( 
                left.m_row0 - right.m_row0, 
                left.m_row1 - right.m_row1, 
                left.m_row2 - right.m_row2, 
                left.m_row3 - right.m_row3  
                ); 
        } 
 
		public static Mat44 Multiply( 
			Mat44 left, 
			Mat44 right)  
			{ 
 
				// Composes two affine matrices in row-vector order: a point transformed by the
				// result equals the point transformed by left and then by right. Only the upper
				// 3x3 and translation rows are used, and the W columns of both inputs are ignored
				// and replaced by (0, 0, 0, 1).
				Vector4 right0 = right.GetRow0();
				Vector4 right1 = right.GetRow1();
				Vector4 right2 = right.GetRow2();
				Vector4 right3 = right.GetRow3();

				Vector4 aRow0 = new Vector4( 
					left.m_row0.X*right0.X + left.m_row0.Y*right1.X + left.m_row0.Z*right2.X, 
					left.m_row0.X*right0.Y + left.m_row0.Y*right1.Y + left.m_row0.Z*right2.Y, 
					left.m_row0.X*right0.Z + left.m_row0.Y*right1.Z + left.m_row0.Z*right2.Z, 
					0.0f); 
 
				Vector4 aRow1 = new Vector4( 
					left.m_row1.X*right0.X + left.m_row1.Y*right1.X + left.m_row1.Z*right2.X, 
					left.m_row1.X*right0.Y + left.m_row1.Y*right1.Y + left.m_row1.Z*right2.Y, 
					left.m_row1.X*right0.Z + left.m_row1.Y*right1.Z + left.m_row1.Z*right2.Z, 
					0.0f); 
 
				Vector4 aRow2 = new Vector4( 
					left.m_row2.X*right0.X + left.m_row2.Y*right1.X + left.m_row2.Z*right2.X, 
					left.m_row2.X*right0.Y + left.m_row2.Y*right1.Y + left.m_row2.Z*right2.Y, 
					left.m_row2.X*right0.Z + left.m_row2.Y*right1.Z + left.m_row2.Z*right2.Z, 
					0.0f); 
				
				// The translation row is left's translation passed through right's 3x3, plus
				// right's translation. If left translates by (1, 0, 0) and right scales by 2 with
				// no translation, row 3 becomes (2, 0, 0, 1). Swapping the operands gives (1, 0,
				// 0, 1).
				Vector4 aRow3 = new Vector4( 
				left.m_row3.X*right0.X + left.m_row3.Y*right1.X + left.m_row3.Z*right2.X + right3.X, 
				left.m_row3.X*right0.Y + left.m_row3.Y*right1.Y + left.m_row3.Z*right2.Y + right3.Y, 
				left.m_row3.X*right0.Z + left.m_row3.Y*right1.Z + left.m_row3.Z*right2.Z + right3.Z, 
				1.0f); 
 
				Mat44 mat44 =  new Mat44(aRow0, aRow1, aRow2, aRow3);

				return mat44; 
			} 
 
        /// <summary>
        /// Scales all sixteen entries, so for an affine matrix the W of row 3 is scaled too.
        /// </summary>
        public static Mat44 Multiply(Mat44 left, float aScalar) 
        { 
            return new Mat44( 
                left.m_row0 * aScalar, 
                left.m_row1 * aScalar, 
                left.m_row2 * aScalar, 
                left.m_row3 * aScalar  
                ); 
        } 
 
        public static Mat44 Divide(Mat44 left, float aScalar) 
        { 
            // Multiplies by the reciprocal instead of dividing each entry. An aScalar of 0 makes
            // fDivAmt infinite, and the entries become infinite or NaN under float rules.
            float fDivAmt = 1.0f / aScalar; 
            return new Mat44( 
                left.m_row0 * fDivAmt, 
                left.m_row1 * fDivAmt, 
                left.m_row2 * fDivAmt, 
                left.m_row3 * fDivAmt  
                ); 
        } 
 
        /// <summary>
        /// In-place form of Add: this matrix becomes this plus aMatrix, row by row, and MinusEquals
        /// below does the same for subtraction.
        /// </summary>
        public void PlusEquals(Mat44 aMatrix) 
        { 
	        m_row0 += aMatrix.m_row0;
	        m_row1 += aMatrix.m_row1;
	        m_row2 += aMatrix.m_row2;
	        m_row3 += aMatrix.m_row3;
        } 
 
        public void MinusEquals(Mat44 aMatrix) {
	        m_row0 -= aMatrix.m_row0; 
	        m_row1 -= aMatrix.m_row1; 
	        m_row2 -= aMatrix.m_row2; 
	        m_row3 -= aMatrix.m_row3; 
        } 
 
        public void MultiplyEquals(Mat44 aMatrix) {
            // In-place Multiply with this matrix on the left, so afterward this equals this
            // followed by aMatrix. It uses the same affine treatment as Multiply, and the W column
            // ends as (0, 0, 0, 1).
            Vector4 right0 = aMatrix.GetRow0();
            Vector4 right1 = aMatrix.GetRow1();
			Vector4 right2 = aMatrix.GetRow2();
			Vector4 right3 = aMatrix.GetRow3();
            Vector4 aRow0 = new Vector4( 
                    m_row0.X*right0.X + m_row0.Y*right1.X + m_row0.Z*right2.X, 
                    m_row0.X*right0.Y + m_row0.Y*right1.Y + m_row0.Z*right2.Y, 
                    m_row0.X*right0.Z + m_row0.Y*right1.Z + m_row0.Z*right2.Z, 
                    0.0f); 
 
		    Vector4 aRow1 = new Vector4( 
                    m_row1.X*right0.X + m_row1.Y*right1.X + m_row1.Z*right2.X, 
                    m_row1.X*right0.Y + m_row1.Y*right1.Y + m_row1.Z*right2.Y, 
                    m_row1.X*right0.Z + m_row1.Y*right1.Z + m_row1.Z*right2.Z, 
                    0.0f); 
 
            Vector4 aRow2 = new Vector4( 
                    m_row2.X*right0.X + m_row2.Y*right1.X + m_row2.Z*right2.X, 
                    m_row2.X*right0.Y + m_row2.Y*right1.Y + m_row2.Z*right2.Y, 
                    m_row2.X*right0.Z + m_row2.Y*right1.Z + m_row2.Z*right2.Z, 
                    0.0f); 
				  
			Vector4 aRow3 = new Vector4( 
					m_row3.X*right0.X + m_row3.Y*right1.X + m_row3.Z*right2.X + right3.X, 
					m_row3.X*right0.Y + m_row3.Y*right1.Y + m_row3.Z*right2.Y + right3.Y, 
					m_row3.X*right0.Z + m_row3.Y*right1.Z + m_row3.Z*right2.Z + right3.Z, 
					1.0f); 
 
            m_row0 = aRow0;
            m_row1 = aRow1;
            m_row2 = aRow2;
            m_row3 = aRow3;
        } 
 
        public void MultiplyEquals(float aScalar) 
        { 
	        // Scales every entry in place, W components included.
	        m_row0 *= aScalar;
	        m_row1 *= aScalar;
	        m_row2 *= aScalar;
	        m_row3 *= aScalar;
        } 
 
        public void DivideEquals(float aScalar) 
        { 
            // Same reciprocal approach as Divide, applied in place, with the same infinite result
            // when aScalar is 0.
            float fDivAmt = 1.0f / aScalar; 
            m_row0 *= fDivAmt;
            m_row1 *= fDivAmt;
            m_row2 *= fDivAmt;
            m_row3 *= fDivAmt;
        } 
 
        public bool Equals(Mat44 m) 
        { 
            // Every row must compare equal through Vector4's == operator, and this method adds no
            // tolerance of its own.
            return ((m.m_row0 == m_row0) && (m.m_row1 == m_row1) && (m.m_row2 == m_row2) && (m.m_row3 == m_row3)); 
        } 
 
        public Matrix4 GetTransposedPSSMat() {
            Mat44 result = new Mat44();
            Transpose(ref result);
            return new Matrix4(m_row0, m_row1, m_row2, m_row3);
        }
    } 
} 
