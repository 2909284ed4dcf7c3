/*
 * An observable list of layers with a CurrentLayer whose setter accepts only a layer that is in
 * the list. The InsertItem, RemoveItem and SetItem overrides move CurrentLayer along with edits:
 * an inserted layer becomes current, removing the current layer selects a neighbour, and replacing
 * it selects the replacement. Serialization stores the whole list as one compressed blob built
 * with CompressionHelper.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Media;


namespace Galvolio.Data.Layers
{
    [System.Serializable]
    public class LayerCollection : ObservableCollection<Layer>, ISerializable
    {
        #region Members
        private Layer m_currentLayer;

        #endregion
        #region Ctor
        public LayerCollection() { }


        public LayerCollection(List<Layer> layerList) : base(layerList)
        {
            if (layerList.Count > 0)
            {
                // The first layer becomes current. An empty list leaves CurrentLayer null.
                CurrentLayer = layerList[0];
            }
        }

        #region Implementation of ISerializable

        public LayerCollection(SerializationInfo info, StreamingContext context)
        {
            byte[] data = (byte[])info.GetValue("Layers", typeof(byte[]));
            // Reverses GetObjectData: decompress, deserialize the list of per-layer byte arrays,
            // then deserialize each layer.
            List<byte[]> list = (List<byte[]>)data.Decompress().ConvertByteArrayToObject();

            foreach (byte[] layerData in list)
            {
                // Adding through Items bypasses InsertItem, so loading raises no collection events
                // and does not make each layer current in turn.
                this.Items.Add((Layer)layerData.ConvertByteArrayToObject());
            }
            if (this.Items.Count > 0)
            {
                CurrentLayer = this.Items[0];
            }
        }
        #endregion

        #endregion Ctr

        #region Methods

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Layer CurrentLayer {
            get { return m_currentLayer; }
            set {
                // Throws InvalidOperationException for null or for a layer not found in Items.
                if (value == null || this.Items.IndexOf(value) == -1)
                    throw new System.InvalidOperationException("Invalid Layer");
                m_currentLayer = value;
                OnPropertyChanged(new PropertyChangedEventArgs("CurrentLayer"));
            }
        }


        protected override void InsertItem(int index, Layer item)
        {
            base.InsertItem(index, item);
            // base.InsertItem runs first so that the new layer is already a member when the setter
            // checks it. Add also passes through here, so each added layer becomes current.
            CurrentLayer = item;
        }

        protected override void RemoveItem(int index)
        {
            if(this.Items[index] == CurrentLayer)
            {
                // A neighbour is chosen before base.RemoveItem, while the current layer is still a
                // member. For example, removing index 2 of 4 selects index 1, and removing index 0
                // of 3 selects the layer at index 1.
                CurrentLayer = this.Items[GetPrevIndex(index)];
            }            
            base.RemoveItem(index);
        }
        protected override void SetItem(int index, Layer item)
        {
            // Whether the slot held the current layer is recorded before the replacement, because
            // afterwards that layer is no longer in the list.
            bool current = false;
            if (this.Items[index] == CurrentLayer)
            {
                current = true;
            }
            base.SetItem(index, item);
            if (current)
            {
                CurrentLayer = item;
            }            
        }

        /// <summary>
        /// Prefers the previous index and falls back to the next one.
        /// </summary>
        private int GetPrevIndex(int index)
        {
            if(index > 0)
            {
                return index - 1;
            }
            if(index+1 < Count)
            {
                return index + 1;
            }
            // Reached only with a single item: the layer being removed is selected again.
            return 0;
        }

        public void Transform(Matrix matrix)
        {
            foreach(Layer item in this.Items)
            {
                item.Shapes.Transform(matrix);
            }
        }

        /// <summary>
        /// A shallow copy that shares the same Layer instances. Each Add makes the added layer
        /// current, so the last layer ends up current unless this list's CurrentLayer is copied
        /// over below.
        /// </summary>
        public virtual LayerCollection Clone()
        {
            LayerCollection collection = new LayerCollection();
            foreach(Layer item in this)
            {
                collection.Add(item);
            }
            if (Contains(CurrentLayer))
            {
                collection.CurrentLayer = CurrentLayer;
            }
            return collection;
        }

        #endregion

        #region Serialize

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Each layer is serialized on its own through Layer.GetObjectData, then the list of
            // arrays is serialized and compressed.
            List<byte[]> items = new List<byte[]>(this.Count);
            foreach (Layer item in this)
            {
                items.Add(item.ConvertObjectToByteArray());
            }
            byte[] data = items.ConvertObjectToByteArray().Compress();
            info.AddValue("Layers",data,typeof(byte[]));
        }

        #endregion
    }
}
