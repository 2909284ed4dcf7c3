/*
 * Moves canvas shapes to and from a WPF IDataObject. CopySelectedData clones the current layer's
 * selection and shifts it so its bounding box starts at the origin. It then writes the shapes in
 * both a serialized shape format and an image format, and reports which formats it wrote. CanPaste
 * and PasteData consult the per-format handlers registered in the constructor. PasteData reads
 * back only the serialized shape format and hands the shapes to the caller through a ref
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Security;
using System.Windows;

namespace Galvolio.Controls.Editors.Clipboard
{
    internal class ClipboardManager
    {
        #region Fields

        /// <summary>
        /// Source of the selection that CopySelectedData copies; it is read through CurrentLayer on
        /// each copy.
        /// </summary>
        private readonly DrawCanvas m_drawCanvas;
        /// <summary>
        /// One handler per readable format; CanPaste and PasteData ask each entry whether the data
        /// object holds its format.
        /// </summary>
        private readonly Dictionary<ValidClipboardFormats, ClipboardData> m_usedClipboardData;

        #endregion

        #region Constructor

        public ClipboardManager(DrawCanvas drawCanvas)
        {
            if (drawCanvas == null)
            {
                throw new ArgumentNullException();
            }

            m_drawCanvas = drawCanvas;
            
            m_usedClipboardData = new Dictionary<ValidClipboardFormats, ClipboardData>();
            // The handlers registered here start empty and are used only for CanPaste checks and,
            // for the shape format, Paste; copying builds new handler instances from the
            // selection.
            m_usedClipboardData.Add(ValidClipboardFormats.GalvolioSerializedFormat, new ShapeClipboardData());
            m_usedClipboardData.Add(ValidClipboardFormats.Image, new ImageClipboardData());
        }

        #endregion


        #region Internals

        [SecurityCritical]
        internal ValidClipboardFormats CopySelectedData(IDataObject dataObject)
        {
            ValidClipboardFormats copiedData = ValidClipboardFormats.None;
            // The offset transform below is applied to the collection returned by Clone(), not to
            // the layer's SelectedShapes.
            Galvolio.Data.Strokes.ShapeCollection shapes = m_drawCanvas.CurrentLayer.SelectedShapes.Clone();
            Rect selectBounds = shapes.GetBounds();

            //Because the image passed into the clipboard has an offset of (0,0)
            //when we paste into another image we need to offset the device
            //context

            if (shapes.Count > 0)
            {
                System.Windows.Media.Matrix transform = System.Windows.Media.Matrix.Identity;
                // Example: if the selection's bounds start at (40, 25), the offset is (-40, -25),
                // so a shape at (50, 30) is written at (10, 5).
                transform.OffsetX = -selectBounds.Left;
                transform.OffsetY = -selectBounds.Top;


                if (shapes.Count > 0)
                {
                    shapes.Transform(transform);

                    if (shapes.Count > 0)
                    {
                        ShapeClipboardData shapeClipboardData = new ShapeClipboardData(shapes);
                        shapeClipboardData.Copy(dataObject);
                        // The result is a flag set: GalvolioSerializedFormat | Image when both are
                        // written, None when nothing is selected.
                        copiedData |= ValidClipboardFormats.GalvolioSerializedFormat;


                        ImageClipboardData imageClipboardData = new ImageClipboardData(shapes);
                        imageClipboardData.Copy(dataObject);
                        copiedData |= ValidClipboardFormats.Image;

                    }
                }
            }

            return copiedData;
        }


        #endregion

        #region Privates

        public Boolean PasteData(IDataObject dataObject, ref Galvolio.Data.Strokes.ShapeCollection newShapes)
        {
            foreach (KeyValuePair<ValidClipboardFormats, ClipboardData> pair in m_usedClipboardData)
            {
                ValidClipboardFormats format = pair.Key;
                ClipboardData clipboardData = pair.Value;

                // The first entry in enumeration order that reports it can paste decides the
                // outcome; no later formats are tried.
                if (clipboardData.CanPaste(dataObject))
                {
                    switch (format)
                    {
                        case ValidClipboardFormats.GalvolioSerializedFormat:
                            ShapeClipboardData shapeClipboardData = (ShapeClipboardData)clipboardData;
                            shapeClipboardData.Paste(dataObject);

                            // The ref parameter is assigned only on this path; when false is
                            // returned or an exception is thrown, the caller's collection is left
                            // as it was.
                            newShapes  = shapeClipboardData.Shapes;

                            break;

                        //We don't need to handle image because it will
                        //Paste as image, but we can't paste as image so we
                        //would have to make a shape image from the image

                        default:
                            // Reached when the matching entry is the Image handler: an image is
                            // not turned into shapes here, so this throws instead of returning
                            // false.
                            throw new NotSupportedException("Internal Clipboard Format not supported");
                    }

                    return true;


                }
            }


            return false;
        }

        public Boolean CanPaste(IDataObject dataObject)
        {

            foreach (var item in m_usedClipboardData)
            {
                if (item.Value.CanPaste(dataObject))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion
    }
}
