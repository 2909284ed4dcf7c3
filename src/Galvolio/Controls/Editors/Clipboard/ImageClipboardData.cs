using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors.Clipboard
{
    /// <summary>
    /// The shapes as a picture of their bounds, for other programs. A canvas never pastes it.
    /// </summary>
    internal class ImageClipboardData : ClipboardData
    {
        #region Fields

        private readonly ShapeCollection m_shapes;

        #endregion

        #region Constructors

        public ImageClipboardData() : this(new ShapeCollection())
        {
        }

        public ImageClipboardData(ShapeCollection shapes)
        {
            m_shapes = shapes;
        }

        #endregion

        #region ClipboardData Members

        public override bool CanPaste(IDataObject dataObject)
        {
            return false;
        }

        public override void Copy(IDataObject dataObject)
        {
            Rect bounds = m_shapes.GetBounds();

            DrawingVisual visual = new DrawingVisual();
            using (DrawingContext drawingContext = visual.RenderOpen())
            {
                drawingContext.PushTransform(new TranslateTransform(-bounds.Left, -bounds.Top));
                foreach (BaseShape shape in m_shapes)
                {
                    shape.Render(drawingContext);
                }
                drawingContext.Pop();
            }

            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Math.Ceiling(bounds.Width),
                (int)Math.Ceiling(bounds.Height), 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(visual);

            dataObject.SetData(DataFormats.Bitmap, bitmap);
        }

        #endregion
    }
}
