using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using Galvolio.Controls.Editors;
using Galvolio.Data;
using Galvolio.Data.Layers;
using Galvolio.Data.Strokes;
using Galvolio.Properties;

namespace Galvolio.Managers.Documents
{
    /// <summary>
    /// Holds the open document and the drawing settings that outlive it: the canvas mode, the
    /// fill brush and the stroke attributes. Creates, loads and saves documents.
    /// </summary>
    public class DocumentManager : BindableObject
    {
        #region Fields

        private Document m_document;
        private DrawCanvasMode m_currentDrawCanvasMode = DrawCanvasMode.Draw;
        private Brush m_currentFillBrush = Brushes.Black;
        private StrokeAttributes m_currentStrokeAttributes = new StrokeAttributes();

        #endregion

        #region Properties

        /// <summary>
        /// The application folder under the user's Personal folder, where App keeps its files.
        /// </summary>
        public static string ApplicationFolderPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                                    Settings.Default.ApplicationFolderName);
            }
        }

        public Document Document
        {
            get { return m_document; }
            set
            {
                m_document = value;
                RaisePropertyChanged("Document");
            }
        }

        /// <summary>
        /// Starts on Draw: the selection service can only activate once the canvas is in a window.
        /// </summary>
        public DrawCanvasMode CurrentDrawCanvasMode
        {
            get { return m_currentDrawCanvasMode; }
            set
            {
                m_currentDrawCanvasMode = value;
                RaisePropertyChanged("CurrentDrawCanvasMode");
            }
        }

        public Brush CurrentFillBrush
        {
            get { return m_currentFillBrush; }
            set
            {
                m_currentFillBrush = value;
                RaisePropertyChanged("CurrentFillBrush");
            }
        }

        public StrokeAttributes CurrentStrokeAttributes
        {
            get { return m_currentStrokeAttributes; }
            set
            {
                m_currentStrokeAttributes = value;
                RaisePropertyChanged("CurrentStrokeAttributes");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A clean 800 x 600 document at 96 dpi with one layer; the caller assigns it.
        /// </summary>
        public Document NewDocument()
        {
            Document document = new Document();
            document.Name = "Untitled";
            document.DocumentWidth = 800;
            document.DocumentHeight = 600;
            document.Dpi = 96;
            document.Layers = new LayerCollection(new List<Layer> { new Layer() });
            document.IsDirty = false;
            return document;
        }

        public Document Load(string filename)
        {
            Document document = (Document)File.ReadAllBytes(filename).ConvertByteArrayToObject();
            document.Filename = filename;
            return document;
        }

        public void Save(Document document)
        {
            File.WriteAllBytes(document.Filename, document.ConvertObjectToByteArray());
            document.IsDirty = false;
        }

        public void SaveAs(string filename, Document document)
        {
            document.Filename = filename;
            Save(document);
        }

        #endregion
    }
}
