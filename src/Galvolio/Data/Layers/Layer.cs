/*
 * A named layer that can be shown or hidden, holding a ShapeCollection plus a separate collection
 * of selected shapes, with changes raised through BindableObject. Every constructor and the Shapes
 * setter subscribe OnShapesChanged to the shape collection, so any change inside it is reported as
 * a "Shapes" property change. The ISerializable members store the id, name, description,
 * visibility and the byte array from ShapeCollection.Save. The selection is not stored and starts
 * empty after loading.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using Galvolio.Data.Strokes;

namespace Galvolio.Data.Layers
{
    [Serializable]
    public class Layer : BindableObject, ISerializable
    {
        #region Members
        /// <summary>
        /// Shared by all instances and advanced only by the parameterless constructor, so default
        /// names run "Untitled layer 0", "Untitled layer 1" and so on. Deserialization neither
        /// reads nor advances it.
        /// </summary>
        private static int counter = 0;
        private String m_name;
        private string m_description;
        private readonly System.Guid m_id;
        /// <summary>
        /// Not subscribed to OnShapesChanged, so changing the selection raises no "Shapes"
        /// notification.
        /// </summary>
        private ShapeCollection m_selectedShapes;

        private ShapeCollection m_shapes;
        private bool m_visible;
        #endregion
        #region Ctor

        /// <summary>
        /// The post-increment puts the current counter value in the name and then advances the
        /// counter for the next layer.
        /// </summary>
        public Layer() : this(System.Guid.NewGuid(), "Untitled layer " + counter++, string.Empty, true, new ShapeCollection())
        {

        }
        private Layer(System.Guid id, String name, string description, bool visible, ShapeCollection shapes)
        {
            m_id = id;
            m_name = name;
            m_description = description;
            m_visible = visible;
            m_shapes = shapes;
            m_shapes.ShapeCollectionChanged += OnShapesChanged;
            m_selectedShapes = new ShapeCollection();
        }
        #region Implementation of ISerializable

        /// <summary>
        /// The key strings must match those written in GetObjectData. The shapes come back from the
        /// saved byte array rather than as objects.
        /// </summary>
        public Layer(SerializationInfo info, StreamingContext context)
        {
            m_id = (System.Guid)info.GetValue("Id", typeof(System.Guid));
            m_name = info.GetString("Name");
            m_description = info.GetString("Description");
            m_visible = info.GetBoolean("Visible");
            m_shapes = new ShapeCollection((byte[])info.GetValue("Shapes", typeof(byte[])));
            m_shapes.ShapeCollectionChanged += OnShapesChanged;
            m_selectedShapes = new ShapeCollection();
        }

        #endregion Serialize

        #endregion
        #region Properties

        public String Name {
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

        public String Description {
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

        public System.Guid Id {
            get { return m_id; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ShapeCollection SelectedShapes {
            get { return m_selectedShapes; }
            set { m_selectedShapes = value; }
        }

        public ShapeCollection Shapes {
            get
            {
                return m_shapes;
            }
            set
            {
                // Unsubscribing the old collection stops it from raising "Shapes" on this layer
                // after it has been replaced.
                if (m_shapes != null) m_shapes.ShapeCollectionChanged -= OnShapesChanged;
                m_shapes = value;
                m_shapes.ShapeCollectionChanged += OnShapesChanged;
                RaisePropertyChanged("Shapes");
            }
        }

        public bool Visible {
            get
            {
                return m_visible;
            }
            set
            {
                m_visible = value;
                RaisePropertyChanged("Visible");
            }
        }
        public virtual Layer Clone()
        {
            // The clone keeps the same Id and gets cloned shapes and a new empty selection. It
            // goes through the private constructor, so counter is not advanced.
            return new Layer(Id, Name, Description, Visible, Shapes.Clone());
        }
        #endregion

        /// <summary>
        /// Forwards every change inside the shape collection as a "Shapes" property change,
        /// whatever was added or removed.
        /// </summary>
        private void OnShapesChanged(object sender, Strokes.ShapeCollectionChangedEventArgs e)
        {
            RaisePropertyChanged("Shapes");
        }

        #region Serialize

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {

            info.AddValue("Id", m_id, typeof(System.Guid));
            info.AddValue("Name", m_name);
            info.AddValue("Description", m_description);
            info.AddValue("Visible", m_visible);
            // The shapes are stored as the byte array from Save, which the deserialization
            // constructor passes back into ShapeCollection.
            info.AddValue("Shapes", m_shapes.Save(), typeof(byte[]));

        }
        #endregion

    }
}
