/*
 * Keeps the GL texture names that a render control's groups allocate, so they can all be deleted
 * before the next entity is initialized.
 */
using System.Collections.Generic;
using LibNitro.G3D;
using LibNitro.G3D.BinRes;
using Tao.OpenGl;

namespace LibLevelEditor.OpenGl
{
    public class TextureManager
    {
        private readonly List<int> _textures = new List<int>();

        /// <summary>
        /// A new GL texture name; the caller binds it and uploads the image.
        /// </summary>
        public int AllocTexture()
        {
            Gl.glGenTextures(1, out int texture);
            _textures.Add(texture);
            return texture;
        }

        /// <summary>
        /// Would upload the model's textures for its render object. The model runtime is a stand-in
        /// that draws nothing (README.md), so there is nothing to upload. A null set, for a model
        /// without textures, is accepted.
        /// </summary>
        public void BindTextures(RenderObj renderObj, TEX0 textures)
        {
        }

        public void UnbindAllTextures()
        {
            if (_textures.Count > 0)
                Gl.glDeleteTextures(_textures.Count, _textures.ToArray());
            _textures.Clear();
        }
    }
}
