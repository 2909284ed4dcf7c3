using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.Serialization;
using Galvolio.Data.Layers;

namespace Galvolio.Data
{
    /// <summary>
    /// A drawing: its name, size, resolution and layers. Any property set and any change to the
    /// layers or their shapes marks it dirty. The file name and the dirty flag are not saved.
    /// </summary>
    [Serializable]
    public class Document : BindableObject
    {
        #region Fields

        private string m_name;
        private double m_documentWidth;
        private double m_documentHeight;
        private double m_dpi;
        private LayerCollection m_layers;

        [NonSerialized]
        private string m_filename;

        [NonSerialized]
        private bool m_isDirty;

        #endregion

        #region Properties

        public string Name
        {
            get { return m_name; }
            set
            {
                m_name = value;
                RaisePropertyChanged("Name");
                IsDirty = true;
            }
        }

        public double DocumentWidth
        {
            get { return m_documentWidth; }
            set
            {
                m_documentWidth = value;
                RaisePropertyChanged("DocumentWidth");
                IsDirty = true;
            }
        }

        public double DocumentHeight
        {
            get { return m_documentHeight; }
            set
            {
                m_documentHeight = value;
                RaisePropertyChanged("DocumentHeight");
                IsDirty = true;
            }
        }

        public double Dpi
        {
            get { return m_dpi; }
            set
            {
                m_dpi = value;
                RaisePropertyChanged("Dpi");
                IsDirty = true;
            }
        }

        /// <summary>
        /// Listening moves from the old collection to the new one, so the layers panel can replace
        /// the collection with a clone.
        /// </summary>
        public LayerCollection Layers
        {
            get { return m_layers; }
            set
            {
                StopListening(m_layers);
                m_layers = value;
                StartListening(m_layers);
                RaisePropertyChanged("Layers");
                RaisePropertyChanged("CurrentLayer");
                IsDirty = true;
            }
        }

        /// <summary>
        /// The layers' current layer; the change is raised when the collection raises it.
        /// </summary>
        public Layer CurrentLayer
        {
            get { return m_layers.CurrentLayer; }
            set { m_layers.CurrentLayer = value; }
        }

        public string Filename
        {
            get { return m_filename; }
            set
            {
                m_filename = value;
                RaisePropertyChanged("Filename");
            }
        }

        public bool IsDirty
        {
            get { return m_isDirty; }
            set
            {
                m_isDirty = value;
                RaisePropertyChanged("IsDirty");
            }
        }

        #endregion

        #region Change Tracking

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            StartListening(m_layers);
        }

        private void StartListening(LayerCollection layers)
        {
            if (layers == null)
                return;
            layers.CollectionChanged += OnLayersCollectionChanged;
            ((INotifyPropertyChanged)layers).PropertyChanged += OnLayersPropertyChanged;
            foreach (Layer layer in layers)
            {
                layer.PropertyChanged += OnLayerPropertyChanged;
            }
        }

        private void StopListening(LayerCollection layers)
        {
            if (layers == null)
                return;
            layers.CollectionChanged -= OnLayersCollectionChanged;
            ((INotifyPropertyChanged)layers).PropertyChanged -= OnLayersPropertyChanged;
            foreach (Layer layer in layers)
            {
                layer.PropertyChanged -= OnLayerPropertyChanged;
            }
        }

        private void OnLayersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (Layer layer in e.OldItems)
                {
                    layer.PropertyChanged -= OnLayerPropertyChanged;
                }
            }
            if (e.NewItems != null)
            {
                foreach (Layer layer in e.NewItems)
                {
                    layer.PropertyChanged += OnLayerPropertyChanged;
                }
            }
            IsDirty = true;
        }

        private void OnLayersPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentLayer")
                RaisePropertyChanged("CurrentLayer");
        }

        private void OnLayerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            IsDirty = true;
        }

        #endregion
    }
}
