using System;
using System.IO;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Helpers.Cursors
{
    /// <summary>
    /// Makes the cursors of the pen tools: the pen tip, drawn at its size, shape and transform.
    /// </summary>
    public class CursorManager
    {
        #region Fields

        /// <summary>
        /// A .cur image is at most 255 pixels a side here; a larger tip is cut at that size.
        /// </summary>
        private const int MaxCursorSize = 255;

        #endregion

        #region Public Methods

        /// <summary>
        /// The pen tip in the fill brush, outlined when hollow and mirrored for right-to-left, with
        /// the hot spot at its centre.
        /// </summary>
        public static Cursor GetPenCursor(Brush fill, StrokeAttributes attributes, bool isHollow, bool isRightToLeft)
        {
            Size size = attributes.GetStylusSize();
            Rect tipRect = new Rect(-size.Width / 2, -size.Height / 2, size.Width, size.Height);
            Geometry tip = attributes.StylusTip == StylusTip.Ellipse
                               ? (Geometry)new EllipseGeometry(tipRect)
                               : new RectangleGeometry(tipRect);

            Matrix matrix = attributes.StylusTrasform;
            if (isRightToLeft)
                matrix.Scale(-1, 1);
            tip.Transform = new MatrixTransform(matrix);

            Rect bounds = tip.Bounds;
            int side = (int)Math.Ceiling(Math.Max(bounds.Width, bounds.Height)) + 2;
            side = Math.Min(Math.Max(side, 3), MaxCursorSize);
            double centre = side / 2.0;

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
                drawingContext.PushTransform(new TranslateTransform(centre, centre));
                if (isHollow)
                    drawingContext.DrawGeometry(null, new Pen(fill, 1), tip);
                else
                    drawingContext.DrawGeometry(fill, null, tip);
                drawingContext.Pop();
            }

            RenderTargetBitmap bitmap = new RenderTargetBitmap(side, side, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            return new Cursor(new MemoryStream(ToCursorFile(bitmap, (int)centre)));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A .cur file with one 32-bit image: the directory, its one entry, a BITMAPINFOHEADER,
        /// the pixels bottom-up and an empty AND mask (the alpha channel gives the shape).
        /// </summary>
        private static byte[] ToCursorFile(BitmapSource bitmap, int hotSpot)
        {
            FormatConvertedBitmap straight = new FormatConvertedBitmap(bitmap, PixelFormats.Bgra32, null, 0);
            int side = straight.PixelWidth;
            int stride = side * 4;
            byte[] pixels = new byte[stride * side];
            straight.CopyPixels(pixels, stride, 0);

            int maskStride = (side + 31) / 32 * 4;
            int imageSize = 40 + pixels.Length + maskStride * side;

            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                // directory: reserved, type 2 (cursor), one image
                writer.Write((short)0);
                writer.Write((short)2);
                writer.Write((short)1);
                // entry: size, no palette, hot spot, image length and offset
                writer.Write((byte)side);
                writer.Write((byte)side);
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((short)hotSpot);
                writer.Write((short)hotSpot);
                writer.Write(imageSize);
                writer.Write(6 + 16);
                // BITMAPINFOHEADER: the height counts the image and its mask
                writer.Write(40);
                writer.Write(side);
                writer.Write(side * 2);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(0);
                writer.Write(pixels.Length + maskStride * side);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                writer.Write(0);
                for (int row = side - 1; row >= 0; row--)
                {
                    writer.Write(pixels, row * stride, stride);
                }
                writer.Write(new byte[maskStride * side]);
            }
            return stream.ToArray();
        }

        #endregion
    }
}
