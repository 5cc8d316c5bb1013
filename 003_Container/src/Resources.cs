using System.Drawing;
using System.IO;

namespace Container
{
    /// <summary>
    /// Placeholder art, drawn in code: a plain square icon and a blank logo.
    /// </summary>
    internal static class Resources
    {
        private static Icon icon = null;
        private static Bitmap aboutPageIcon = null;

        public static Icon TalviNor
        {
            get { return icon ?? (icon = CreateSquareIcon(16, Color.SteelBlue)); }
        }

        public static Bitmap AboutPageIcon3
        {
            get { return aboutPageIcon ?? (aboutPageIcon = new Bitmap(64, 64)); }
        }

        /// <summary>
        /// Builds a one-image .ico (32-bit colour, empty AND mask) filled with one colour.
        /// </summary>
        private static Icon CreateSquareIcon(int size, Color color)
        {
            int maskRowBytes = ((size + 31) / 32) * 4;
            int imageBytes = 40 + size * size * 4 + maskRowBytes * size;
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // ICONDIR and its one entry
            writer.Write((short)0); writer.Write((short)1); writer.Write((short)1);
            writer.Write((byte)size); writer.Write((byte)size); writer.Write((byte)0); writer.Write((byte)0);
            writer.Write((short)1); writer.Write((short)32); writer.Write(imageBytes); writer.Write(22);
            // BITMAPINFOHEADER; the height counts the colour and the mask rows
            writer.Write(40); writer.Write(size); writer.Write(size * 2); writer.Write((short)1); writer.Write((short)32);
            writer.Write(0); writer.Write(size * size * 4); writer.Write(0); writer.Write(0); writer.Write(0); writer.Write(0);
            for (int i = 0; i < size * size; i++)
            {
                writer.Write(color.B); writer.Write(color.G); writer.Write(color.R); writer.Write((byte)255);
            }
            writer.Write(new byte[maskRowBytes * size]);
            writer.Flush();
            stream.Position = 0;
            return new Icon(stream);
        }
    }
}
