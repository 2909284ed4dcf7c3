/*
 * Describes a drawing tool: its name, description, stroke attributes, fill brush and canvas mode,
 * plus a Guid Id fixed at construction. Each property setter raises PropertyChanged. Changing Mode
 * also raises it for Icon, since Icon is looked up from the mode on every read. Clone copies the
 * settings into a new Tool that gets its own Id.
 */
using System;
using System.ComponentModel;
using System.Linq;

using System.Windows.Media;
using System.Windows.Media.Imaging;


using Galvolio.Data.Strokes;

using Galvolio.Controls.Editors;


namespace Galvolio.Data.Tools
{
    [Serializable]
    public class Tool : BindableObject , ICloneable
    {
        #region Fields

        private String m_name;
        private String m_description;
        private StrokeAttributes m_strokeAttributes;
        private Brush m_fillBrush;
        
        private DrawCanvasMode m_mode;
        private BitmapSource m_icon;
        /// <summary>
        /// Readonly with no setter on Id, so a tool's identity cannot change after construction;
        /// the constructors either take it as an argument or create it with Guid.NewGuid.
        /// </summary>
        private readonly Guid m_guidId;

        #endregion


        #region Constructors

        /// <summary>
        /// Defaults: empty name and description, fresh StrokeAttributes, no fill brush, Select
        /// mode.
        /// </summary>
        public Tool()
            : this(String.Empty, String.Empty, null, null, DrawCanvasMode.Select, Guid.NewGuid())
        {

        }


        public Tool(String name, String description, StrokeAttributes strokeAttributes, Brush fillBrush, DrawCanvasMode mode)
            : this(name, description, strokeAttributes, fillBrush, mode, Guid.NewGuid())
        {
        }

        public Tool(String name, String description, StrokeAttributes strokeAttributes, Brush fillBrush, DrawCanvasMode mode, Guid guid)
        {
            m_name = name;
            m_description = description;

            // A null argument is replaced, so StrokeAttributes is non-null after construction.
            if (strokeAttributes == null)
                m_strokeAttributes = new StrokeAttributes();
            else
                m_strokeAttributes = strokeAttributes;
            
            m_fillBrush = fillBrush;
            
            m_icon = GetToolImage(mode);
            m_mode = mode;

            m_guidId = guid;
        }


        #endregion


        #region Properties

        public String Name
        {
            get
            {
                return m_name;
            }

            set
            {
                m_name = value;
                RaisePropertyChanged("Name");
            }
        }


        public String Description
        {
            get
            {
                return m_description;
            }

            set
            {
                m_description = value;
                RaisePropertyChanged("Description");
            }
        }


        /// <summary>
        /// Content tells designer serialization to write the attribute object's own properties
        /// rather than replacing the object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StrokeAttributes StrokeAttributes
        {
            get
            {
                return m_strokeAttributes;
            }

            set
            {
                m_strokeAttributes = value;
                RaisePropertyChanged("StrokeAttributes");
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Brush FillBrush
        {
            get
            {
                return m_fillBrush;
            }

            set
            {
                m_fillBrush = value;
                RaisePropertyChanged("FillBrush");
            }
        }


        /// <summary>
        /// Hidden keeps designer serialization from writing Icon, which is rebuilt from Mode.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public BitmapSource Icon
        {
            get
            {
                // Builds a new BitmapImage from the current mode on each read.
                return GetToolImage(Mode);
            }
        }


        public DrawCanvasMode Mode
        {
            get
            {
                return m_mode;
            }

            set
            {
                m_mode = value;
                RaisePropertyChanged("Mode");
                // Icon has no setter, so binding targets learn that it changed only through this
                // second notification.
                RaisePropertyChanged("Icon");
            }
        }


        public Guid Id
        {
            get
            {
                return m_guidId;
            }
        }

        #endregion



        #region Methods

        /// <summary>
        /// Maps Select, Draw and Erase to pack URIs for images under Resources in the application
        /// assembly.
        /// </summary>
        private static BitmapImage GetToolImage(DrawCanvasMode mode)
        {
            string strUri = String.Empty;
            switch (mode)
            {
                case DrawCanvasMode.Select:
                     strUri = "pack://application:,,,/Resources/cursor.png";
                     break;
                case DrawCanvasMode.Draw:
                     strUri = "pack://application:,,,/Resources/pencil.png";
                     break;
                case DrawCanvasMode.Erase:
                     strUri = "pack://application:,,,/Resources/pencil_delete.png";
                     break;
            }

            return new BitmapImage(new Uri(strUri));

        }


        public object Clone()
        {
            // The default constructor gives the copy a new Guid, so the clone's Id differs from
            // this tool's. StrokeAttributes is cloned, and FillBrush is cloned through Brush.Clone
            // when it is not null, so the two tools do not share a brush object. Each setter in
            // the initializer raises PropertyChanged on the new object.
            return new Tool()
            {
                Name = this.Name,
                Description = this.Description,
                StrokeAttributes = this.StrokeAttributes.Clone(),
                FillBrush = this.FillBrush == null ? null : this.FillBrush.Clone(),
                Mode = this.Mode
            };
        }

        #endregion
    }

}
