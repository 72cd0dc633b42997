using System;

namespace LibFoundation.Math {
	using Math = System.Math;

	/// <summary>
	/// Represents a standard 3x3 Matrix.
	/// This Matrix is used when coordinates are stored as row vectors.
	///  M11 M21 M31
	///  M12 M22 M32
	///  M13 M23 M33
	/// </summary>
	public struct Matrix33 {
		/// <summary>
		/// Contains the identity Matrix; that is:
		///  1.0 0.0 0.0
		///  0.0 1.0 0.0
		///  0.0 0.0 1.0
		/// </summary>
		public static readonly Matrix33 Identity = new Matrix33(1.0f, 0.0f, 0.0f,
		                                                        0.0f, 1.0f, 0.0f,
		                                                        0.0f, 0.0f, 1.0f);
		
		/// <summary>
		/// Enumerates the rows of the Matrix.
		/// </summary>
		public float this[int index] {
			get { return this[index / 3, index % 3]; }
			set { this[index / 3, index % 3] = value; }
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
					default: throw new IndexOutOfRangeException();
				}
			}
			set {
				switch(row) {
					case 0: this.row0[column] = value; return;
					case 1: this.row1[column] = value; return;
					case 2: this.row2[column] = value; return;
					default: throw new IndexOutOfRangeException();
				}
			}
		}

		private Vector3 row0;
		private Vector3 row1;
		private Vector3 row2;
		/// <summary>
		/// Initializes a new instance of the Matrix struct.
		/// </summary>
		/// <param name="Matrix">
		/// A array in the following element order: M11, M21 ... M32, M33.
		/// </param>
		/// <exception cref="ArgumentException">
		/// The length of Matrix is not equal to 9.
		/// </exception>
		public Matrix33(params float[] Matrix) {
			if(Matrix == null || Matrix.Length != 9) {
				throw new ArgumentException();
			}
			row0 = new Vector3();
			row1 = new Vector3();
			row2 = new Vector3();
			
			for(int a = 0; a < 9; a++) {
				this[a / 3, a % 3] = Matrix[a];
			}
		}
		
		/// <summary>
		/// Mutiplies two Matrices.
		/// </summary>
		/// <param name="Left">
		/// A Matrix.
		/// </param>
		/// <param name="Right">
		/// A Matrix.
		/// </param>
		public static Matrix33 operator * (Matrix33 Left, Matrix33 Right) {
			Matrix33 ReturnValue;
			ReturnValue = new Matrix33();
			for(int row = 0; row < 3; row++) {
				for(int column = 0; column < 3; column++) {
					for(int a = 0; a < 3; a++) {
						ReturnValue[row, column] += Left[a, column] * Right[row, a];
					}
				}
			}
			return ReturnValue;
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
		public static Matrix33 operator * (Matrix33 Left, float Right) {
			for(int a = 0; a < 3; a++) {
				for(int b = 0; b < 3; b++) {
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
		public static Matrix33 operator * (float Left, Matrix33 Right) {
			for(int a = 0; a < 3; a++) {
				for(int b = 0; b < 3; b++) {
					Right[a, b] *= Left;
				}
			}
			return Right;
		}

		public static Matrix33 CreateRotationX(float Degrees) {
			float[] Matrix = new float[9];
			Matrix[0] = 1.0f;
			Matrix[4] = (float) Math.Cos(Degrees * Math.PI / 180.0f);
			Matrix[5] = (float) Math.Sin(Degrees * Math.PI / 180.0f);
			Matrix[7] = -(float) Math.Sin(Degrees * Math.PI / 180.0f);
			Matrix[8] = (float) Math.Cos(Degrees * Math.PI / 180.0f);
			return new Matrix33(Matrix);
		}

		public static Matrix33 CreateRotationY(float Degrees) {
			float[] Matrix = new float[9];
			Matrix[0] = (float) Math.Cos(Degrees * Math.PI / 180.0f);
			Matrix[2] = (float) Math.Sin(Degrees * Math.PI / 180.0f);
			Matrix[4] = 1.0f;
			Matrix[6] = -(float) Math.Sin(Degrees * Math.PI / 180.0f);
			Matrix[8] = (float) Math.Cos(Degrees * Math.PI / 180.0f);
			return new Matrix33(Matrix);
		}
		
		public static Matrix33 CreateScale(Vector3 Scale) {
			Matrix33 ReturnValue = Matrix33.Identity;
			ReturnValue[0, 0] = Scale.X;
			ReturnValue[1, 1] = Scale.Y;
			ReturnValue[2, 2] = Scale.Z;
			return ReturnValue;
		}
		
		/// <summary>
		/// Converts a Matrix33 to an array of floats.
		/// </summary>
		public static explicit operator float[] (Matrix33 Matrix) {
			float[] ReturnValue = new float[9];
			for(int a = 0; a < 9; a++) {
				ReturnValue[a] = Matrix[a];
			}
			return ReturnValue;
		}
	}
}
