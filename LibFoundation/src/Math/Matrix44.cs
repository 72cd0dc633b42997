using System;

namespace LibFoundation.Math {
	using Math = System.Math;

	/// <summary>
	/// Represents a standard 4x4 Matrix.
	/// This Matrix is used when coordinates are stored as row vectors.
	/// This Matrix has an assumed constant column only if all values in its 4th column are zero
	///     with the exception of M44.
	/// This allows multiplication with nsmb3d coordinates, which have w coordinate set to one.
	/// The purpose for assuming a constant column is to use the same vectors for 3D and 2D,
	///     and to allow for more concise multiplication.
	///  M11 M21 M31 TX
	///  M12 M22 M32 TY
	///  M13 M23 M33 TZ
	///  0.0 0.0 0.0 S
	/// </summary>
	public struct Matrix44 {
		/// <summary>
		/// Contains the identity Matrix; that is:
		///  1.0 0.0 0.0 0.0
		///  0.0 1.0 0.0 0.0
		///  0.0 0.0 1.0 0.0
		///  0.0 0.0 0.0 1.0
		/// </summary>
		public static readonly Matrix44 Identity =  new Matrix44(1.0f, 0.0f, 0.0f, 0.0f,
		                                                         0.0f, 1.0f, 0.0f, 0.0f,
		                                                         0.0f, 0.0f, 1.0f, 0.0f,
		                                                         0.0f, 0.0f, 0.0f, 1.0f);

		private Vector4 row0;
		private Vector4 row1;
		private Vector4 row2;
		private Vector4 row3;
		
		/// <summary>
		/// Gets the value stored in the first row of this Matrix.
		/// </summary>
		public Vector4 Row0{
			get { return this.row0; }
			set { this.row0 = value; }
		}
		
		/// <summary>
		/// Gets the value stored in the second row of this Matrix.
		/// </summary>
		public Vector4 Row1 {
			get { return this.row1; }
			set { this.row1 = value; }
		}
		
		/// <summary>
		/// Gets the value stored in the third row of this Matrix.
		/// </summary>
		public Vector4 Row2 {
			get { return this.row2; }
			set { this.row2 = value; }
		}
		
		/// <summary>
		/// Gets the value stored in the fourth row of this Matrix.
		/// </summary>
		public Vector4 Row3 {
			get { return this.row3; }
			set { this.row3 = value; }
		}
		
		/// <summary>
		/// Enumerates the rows of the Matrix.
		/// </summary>
		public float this[int index] {
			get { return this[index / 4, index % 4]; }
			set { this[index / 4, index % 4] = value; }
		}
		
		/// <summary>
		/// Enumerates the rows and columns of the Matrix.
		/// </summary>
		public float this[int row, int column] {
			get {
				switch(row) {
					case 0: return this.row0[column];
					case 1: return this.row1[column];
					case 2: return this.row2[column];
					case 3: return this.row3[column];
					default: throw new IndexOutOfRangeException();
				}
			}
			set {
				switch(row) {
					case 0: this.row0[column] = value; return;
					case 1: this.row1[column] = value; return;
					case 2: this.row2[column] = value; return;
					case 3: this.row3[column] = value; return;
					default: throw new IndexOutOfRangeException();
				}
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the Matrix struct.
		/// </summary>
		/// <param name="Matrix">
		/// A array in the following element order: M11, M21 ... M42, M43, M44.
		/// </param>
		/// <exception cref="ArgumentException">
		/// The length of Matrix is not equal to 16.
		/// </exception>
		public Matrix44(params float[] Matrix) {
			if(Matrix == null || Matrix.Length != 16) {
				throw new ArgumentException();
			}
			row0 = new Vector4();
			row1 = new Vector4();
			row2 = new Vector4();
			row3 = new Vector4();
			
			for(int a = 0; a < 16; a++) {
				this[a / 4, a % 4] = Matrix[a];
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the Matrix struct.
		/// </summary>
		/// <param name="Matrix">
		/// A 3x3 Matrix.
		/// </param>
		public Matrix44(Matrix33 Matrix) : this(Matrix, 0.0f, 0.0f, 0.0f, new Vector4()) {}
		
		/// <summary>
		/// Initializes a new instance of the Matrix struct.
		/// </summary>
		/// <param name="Matrix">
		/// A 3x3 Matrix.
		/// </param>
		/// <param name="M14">
		/// The value in the first row and fourth column of this Matrix.		
		/// </param>
		/// <param name="M24">
		/// The value in the second row and fourth column of this Matrix.		
		/// </param>
		/// <param name="M34">
		/// The value in the third row and fourth column of this Matrix.		
		/// </param>
		/// <param name="Row3">
		/// The value for the fourth row of this Matrix.		
		/// </param>
		public Matrix44(Matrix33 Matrix, float M14, float M24, float M34, Vector4 Row3) {
			row0 = new Vector4();
			row1 = new Vector4();
			row2 = new Vector4();
			row3 = Row3;
			
			for(int a = 0; a < 9; a++) {
				this[a / 3, a % 3] = Matrix[a];
			}
			this.row0.W = M14;
			this.row1.W = M24;
			this.row2.W = M34;
		}
		
		/// <summary>
		/// Initializes a new instance of the Matrix struct.
		/// </summary>
		/// <param name="Matrix">
		/// A 3x4 Matrix.
		/// </param>
		public Matrix44(Matrix34 Matrix) : this(Matrix, new Vector4()) {}
		
		/// <summary>
		/// Initializes a new instance of the Matrix struct.
		/// </summary>
		/// <param name="Matrix">
		/// A 3x4 Matrix.
		/// </param>
		/// <param name="Row3">
		/// The value for the fourth row of this Matrix.		
		/// </param>
		public Matrix44(Matrix34 Matrix, Vector4 Row3) {
			row0 = new Vector4();
			row1 = new Vector4();
			row2 = new Vector4();
			row3 = Row3;
			
			for(int a = 0; a < 12; a++) {
				this[a / 4, a % 4] = Matrix[a];
			}
		}
		
		/// <summary>
		/// Initializes a new instance of the Matrix struct.
		/// </summary>
		/// <param name="Matrix">
		/// A 4x3 Matrix.
		/// </param>
		public Matrix44(Matrix43 Matrix) : this(Matrix, new Vector4()) { }
		
		/// <summary>
		/// Initializes a new instance of the Matrix struct.
		/// </summary>
		/// <param name="Matrix">
		/// A 4x3 Matrix.
		/// </param>
		/// <param name="Column3">
		/// The value for the fourth column of this Matrix.		
		/// </param>
		public Matrix44(Matrix43 Matrix, Vector4 Column3) {
			row0 = new Vector4();
			row1 = new Vector4();
			row2 = new Vector4();
			row3 = new Vector4();
			this.row0.W = Column3.X;
			this.row1.W = Column3.Y;
			this.row2.W = Column3.Z;
			this.row3.W = Column3.W;
			
			for(int a = 0; a < 12; a++) {
				this[a / 3, a % 3] = Matrix[a];
			}
		}
		
		/// <summary>
		/// Mutiplies two Matrices, assuming that all constant columns are correct.
		/// </summary>
		/// <param name="Left">
		/// A Matrix.
		/// </param>
		/// <param name="Right">
		/// A Matrix.
		/// </param>
		public static Matrix44 operator * (Matrix44 Left, Matrix44 Right) {
			Matrix44 ReturnValue = new Matrix44();
			ReturnValue[ 0] = Left[ 0] * Right[ 0] + Left[ 4] * Right[ 1] + Left[ 8] * Right[ 2] + Left[12] * Right[ 3];
			ReturnValue[ 1] = Left[ 1] * Right[ 0] + Left[ 5] * Right[ 1] + Left[ 9] * Right[ 2] + Left[13] * Right[ 3];
			ReturnValue[ 2] = Left[ 2] * Right[ 0] + Left[ 6] * Right[ 1] + Left[10] * Right[ 2] + Left[14] * Right[ 3];
			ReturnValue[ 3] = Left[ 3] * Right[ 0] + Left[ 7] * Right[ 1] + Left[11] * Right[ 2] + Left[15] * Right[ 3];
			
			ReturnValue[ 4] = Left[ 0] * Right[ 4] + Left[ 4] * Right[ 5] + Left[ 8] * Right[ 6] + Left[12] * Right[ 7];
			ReturnValue[ 5] = Left[ 1] * Right[ 4] + Left[ 5] * Right[ 5] + Left[ 9] * Right[ 6] + Left[13] * Right[ 7];
			ReturnValue[ 6] = Left[ 2] * Right[ 4] + Left[ 6] * Right[ 5] + Left[10] * Right[ 6] + Left[14] * Right[ 7];
			ReturnValue[ 7] = Left[ 3] * Right[ 4] + Left[ 7] * Right[ 5] + Left[11] * Right[ 6] + Left[15] * Right[ 7];

			ReturnValue[ 8] = Left[ 0] * Right[ 8] + Left[ 4] * Right[ 9] + Left[ 8] * Right[10] + Left[12] * Right[11];
			ReturnValue[ 9] = Left[ 1] * Right[ 8] + Left[ 5] * Right[ 9] + Left[ 9] * Right[10] + Left[13] * Right[11];
			ReturnValue[10] = Left[ 2] * Right[ 8] + Left[ 6] * Right[ 9] + Left[10] * Right[10] + Left[14] * Right[11];
			ReturnValue[11] = Left[ 3] * Right[ 8] + Left[ 7] * Right[ 9] + Left[11] * Right[10] + Left[15] * Right[11];
			
			ReturnValue[12] = Left[ 0] * Right[12] + Left[ 4] * Right[13] + Left[ 8] * Right[14] + Left[12] * Right[15];
			ReturnValue[13] = Left[ 1] * Right[12] + Left[ 5] * Right[13] + Left[ 9] * Right[14] + Left[13] * Right[15];
			ReturnValue[14] = Left[ 2] * Right[12] + Left[ 6] * Right[13] + Left[10] * Right[14] + Left[14] * Right[15];
			ReturnValue[15] = Left[ 3] * Right[12] + Left[ 7] * Right[13] + Left[11] * Right[14] + Left[15] * Right[15];
			return ReturnValue;
		}
		
		/// <summary>
		/// Mutiplies a vector COORDINATE by a Matrix.
		/// </summary>
		/// <param name="Left">
		/// A coordinate.
		/// </param>
		/// <param name="Right">
		/// A transformation Matrix.
		/// </param>
		/// <remarks>
		/// The Right coordinate of Left is assumed to be one,
		///     consequently, Right-translations are glitched through.
		/// </remarks>
		public static Vector3 operator * (Vector3 Left, Matrix44 Right) {
			Vector3 ReturnValue = new Vector3();
			ReturnValue[0] = Left.X * Right[ 0] + Left.Y * Right[ 4] + Left.Z * Right[ 8] + Right[12];
			ReturnValue[1] = Left.X * Right[ 1] + Left.Y * Right[ 5] + Left.Z * Right[ 9] + Right[13];
			ReturnValue[2] = Left.X * Right[ 2] + Left.Y * Right[ 6] + Left.Z * Right[10] + Right[14];
			return ReturnValue;
		}
		
		/// <summary>
		/// Mutiplies a vector COORDINATE by a Matrix.
		/// </summary>
		/// <param name="Left">
		/// A transformation Matrix.
		/// </param>
		/// <param name="Right">
		/// A coordinate.
		/// </param>
		/// <remarks>
		/// The Right coordinate of Left is assumed to be one,
		///     consequently, Right-translations are glitched through.
		/// </remarks>
		public static Vector3 operator * (Matrix44 Left, Vector3 Right) {
			return Right * Left;
		}
		
		/// <summary>
		/// Mutiplies a Matrix by a constant.
		/// </summary>
		/// <param name="Left">
		/// A Matrix.
		/// </param>
		/// <param name="Right">
		/// A constant.
		/// </param>
		public static Matrix44 operator * (Matrix44 Left, float Right) {
			for(int a = 0; a < 4; a++) {
				for(int b = 0; b < 4; b++) {
					Left[a, b] *= Right;
				}
			}
			return Left;
		}
		
		/// <summary>
		/// Mutiplies a constant by a Matrix.
		/// </summary>
		/// <param name="Left">
		/// A constant.
		/// </param>
		/// <param name="Right">
		/// A Matrix.
		/// </param>
		public static Matrix44 operator * (float Left, Matrix44 Right) {
			for(int a = 0; a < 4; a++) {
				for(int b = 0; b < 4; b++) {
					Right[a, b] *= Left;
				}
			}
			return Right;
		}
		
		/// <summary>
		/// Creates a translation Matrix that fits the nsmb engine.
		/// </summary>
		/// <param name="Translation">
		/// The desired translation.
		/// </param>
		public static Matrix44 CreateTranslation(Vector3 Translation) {
			Matrix44 ReturnValue = Matrix44.Identity;
			ReturnValue[3, 0] = Translation.X;
			ReturnValue[3, 1] = Translation.Y;
			ReturnValue[3, 2] = Translation.Z;
			return ReturnValue;
		}
		
		/// <summary>
		/// Creates a scaling Matrix that fits the nsmb engine.
		/// </summary>
		/// <param name="Scale">
		/// The desired scale.
		/// </param>
		public static Matrix44 CreateScale(Vector3 Scale) {
			Matrix44 ReturnValue = Matrix44.Identity;
			ReturnValue[0, 0] = Scale.X;
			ReturnValue[1, 1] = Scale.Y;
			ReturnValue[2, 2] = Scale.Z;
			return ReturnValue;
		}
		
		/// <summary>
		/// Converts a Matrix44 to an array of floats.
		/// </summary>
		/// <param name="Matrix">
		/// A Matrix44 to convert.
		/// </param>
		public static explicit operator float[] (Matrix44 Matrix) {
			float[] ReturnValue = new float[16];
			for(int a = 0; a < 16; a++) {
				ReturnValue[a] = Matrix[a];
			}
			return ReturnValue;
		}
		
		/// <summary>
		/// Converts a Matrix44 to a Matrix43.
		/// </summary>
		/// <param name="Matrix">
		/// A Matrix44 to convert.
		/// </param>
		public static explicit operator Matrix43(Matrix44 Matrix) {
			float[] Values = new float[12];
			Values[ 0] = Matrix[0, 0];
			Values[ 1] = Matrix[0, 1];
			Values[ 2] = Matrix[0, 2];
			Values[ 3] = Matrix[1, 0];
			Values[ 4] = Matrix[1, 1];
			Values[ 5] = Matrix[1, 2];
			Values[ 6] = Matrix[2, 0];
			Values[ 7] = Matrix[2, 1];
			Values[ 8] = Matrix[2, 2];
			Values[ 9] = Matrix[3, 0];
			Values[10] = Matrix[3, 1];
			Values[11] = Matrix[3, 2];
			return new Matrix43(Values);
		}

		public static Matrix44 CreateRotationX(float Degrees) {
			float[] Matrix = new float[16];
			Matrix[0] = 1.0f;
			Matrix[5] = (float) Math.Cos(Degrees * Math.PI / 180.0f);
			Matrix[6] = (float) Math.Sin(Degrees * Math.PI / 180.0f);
			Matrix[9] = -(float) Math.Sin(Degrees * Math.PI / 180.0f);
			Matrix[10] = (float) Math.Cos(Degrees * Math.PI / 180.0f);
			Matrix[15] = 1.0f;
			return new Matrix44(Matrix);
		}

		public static Matrix44 CreateRotationY(float Degrees) {
			float[] Matrix = new float[16];
			Matrix[0] = (float) Math.Cos(Degrees * Math.PI / 180.0f);
			Matrix[2] = (float) Math.Sin(Degrees * Math.PI / 180.0f);
			Matrix[5] = 1.0f;
			Matrix[8] = -(float) Math.Sin(Degrees * Math.PI / 180.0f);
			Matrix[10] = (float) Math.Cos(Degrees * Math.PI / 180.0f);
			Matrix[15] = 1.0f;
			return new Matrix44(Matrix);
		}

		public static Matrix44 CreateRotationZ(float Degrees) {
			float[] Matrix = new float[16];
			Matrix[0] = (float) Math.Cos(Degrees * Math.PI / 180.0f);
			Matrix[1] = (float) Math.Sin(Degrees * Math.PI / 180.0f);
			Matrix[4] = -(float) Math.Sin(Degrees * Math.PI / 180.0f);
			Matrix[5] = (float) Math.Cos(Degrees * Math.PI / 180.0f);
			Matrix[10] = 1.0f;
			Matrix[15] = 1.0f;
			return new Matrix44(Matrix);
		}
	}
}
