/*
 * Names from the console's 3D geometry engine that the command context takes: the matrix modes
 * (MTX_MODE) and the primitive types (BEGIN_VTXS).
 */
namespace LibNitro.Hardware
{
    public static class DS3D
    {
        /// <summary>
        /// The matrix that the matrix commands act on. Model (position) and ModelView (position and
        /// vector) both select the position matrix: no normals are transformed here.
        /// </summary>
        public enum NtrMatrixMode
        {
            Projection = 0,
            Model = 1,
            ModelView = 2
        }

        public enum NtrPrimitiveType
        {
            Triangles = 0,
            Quads = 1
        }
    }
}
