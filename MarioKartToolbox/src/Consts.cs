/*
 * Shared UI values. The tree icons are placeholders: blank 16x16 images under the keys that
 * FSDirectory.GetTreeNodes sets ("folder" and the file extensions with their dot).
 */
using System.Drawing;
using System.Windows.Forms;

namespace MarioKartToolbox
{
    public static class Consts
    {
        public static ImageList TreeViewImageList { get; } = CreateTreeViewImageList();

        private static ImageList CreateTreeViewImageList()
        {
            var list = new ImageList();
            foreach (string key in new[]
                {
                    "folder", ".carc", ".narc", ".bmg", ".nkm", ".kcl", ".nsbmd", ".nsbtx", ".nsbta", ".NCLR", ".NCGR",
                    ".NSCR", ".sdat", ".bin"
                })
            {
                list.Images.Add(key, new Bitmap(16, 16));
            }

            return list;
        }
    }
}
