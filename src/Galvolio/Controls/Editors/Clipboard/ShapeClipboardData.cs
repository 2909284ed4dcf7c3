using System.IO;
using System.Windows;
using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors.Clipboard
{
    /// <summary>
    /// The shapes themselves, saved under the GalvolioSerializedFormat name, for pasting back
    /// into a canvas.
    /// </summary>
    internal class ShapeClipboardData : ClipboardData
    {
        #region Fields

        private static readonly string Format = ValidClipboardFormats.GalvolioSerializedFormat.ToString();
        private ShapeCollection m_shapes;

        #endregion

        #region Constructors

        public ShapeClipboardData() : this(new ShapeCollection())
        {
        }

        public ShapeClipboardData(ShapeCollection shapes)
        {
            m_shapes = shapes;
        }

        #endregion

        #region Properties

        public ShapeCollection Shapes
        {
            get { return m_shapes; }
        }

        #endregion

        #region ClipboardData Members

        public override bool CanPaste(IDataObject dataObject)
        {
            return dataObject.GetDataPresent(Format);
        }

        /// <summary>
        /// The saved bytes travel as a stream, which the clipboard keeps as it is.
        /// </summary>
        public override void Copy(IDataObject dataObject)
        {
            dataObject.SetData(Format, new MemoryStream(m_shapes.Save()));
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the shapes back from the data object into Shapes.
        /// </summary>
        public void Paste(IDataObject dataObject)
        {
            MemoryStream stream = (MemoryStream)dataObject.GetData(Format);
            m_shapes = new ShapeCollection(stream.ToArray());
        }

        #endregion
    }
}
