/*
 * The geometry command context: the matrix state of the console's 3D engine and the vertex
 * commands. Each vertex is transformed here by the current position matrix and handed at once to
 * the output (DS3DGl sends it to GL), so vertices may also be given inside a caller's own
 * glBegin/glEnd. The projection matrix is kept, but GL's own projection, set by the render
 * entities, does the projecting; vertices leave in eye space.
 */
using LibFoundation.Math;
using LibNitro.Hardware;

namespace LibNitro.G3D
{
    public abstract class CommandContext
    {
        private Matrix44 _projection = Matrix44.Identity;
        private Matrix44 _position = Matrix44.Identity;
        private DS3D.NtrMatrixMode _mode = DS3D.NtrMatrixMode.Model;

        private ref Matrix44 Current => ref _mode == DS3D.NtrMatrixMode.Projection ? ref _projection : ref _position;

        public void MatrixMode(DS3D.NtrMatrixMode mode) => _mode = mode;

        public void Identity() => Current = Matrix44.Identity;

        public void LoadMatrix44(Matrix44 matrix) => Current = matrix;

        /// <summary>
        /// The matrix is applied before the current one, as on the console: current = matrix x current.
        /// </summary>
        public void MultMatrix44(Matrix44 matrix) => Current = Current * matrix;

        public void Translate(Vector3 translation) => MultMatrix44(Matrix44.CreateTranslation(translation));

        public void Scale(Vector3 scale) => MultMatrix44(Matrix44.CreateScale(scale));

        /// <summary>
        /// A copy of the position matrix, so a caller can save it and load it back later.
        /// </summary>
        public Matrix44 GetCurPosMtx() => _position;

        public void Vertex(Vector3 vertex) => EmitVertex(vertex * _position);

        public abstract void Begin(DS3D.NtrPrimitiveType type);

        public abstract void End();

        /// <summary>
        /// Sends one vertex, already transformed, to the output.
        /// </summary>
        protected abstract void EmitVertex(Vector3 vertex);
    }
}
