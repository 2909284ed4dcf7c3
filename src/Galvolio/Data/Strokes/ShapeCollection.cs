using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;

namespace Galvolio.Data.Strokes
{
    /// <summary>
    /// A list of shapes that reports every change through ShapeCollectionChanged, with the shapes
    /// added and removed. Whole collections are added or removed with a single event.
    /// </summary>
    public class ShapeCollection : Collection<BaseShape>
    {
        #region Events

        public event ShapeCollectionChangedEventHandler ShapeCollectionChanged;

        #endregion
        #region Ctor

        public ShapeCollection()
        {
        }

        public ShapeCollection(IEnumerable<BaseShape> shapes)
        {
            foreach (BaseShape shape in shapes)
            {
                Items.Add(shape);
            }
        }

        /// <summary>
        /// Reads back the bytes that Save wrote: each shape's XAML, parsed again.
        /// </summary>
        public ShapeCollection(byte[] data)
        {
            List<byte[]> list = (List<byte[]>)data.Decompress().ConvertByteArrayToObject();

            foreach (byte[] shapeData in list)
            {
                string shapeXaml = (string)shapeData.ConvertByteArrayToObject();
                Items.Add((BaseShape)XamlReader.Parse(shapeXaml));
            }
        }

        private ShapeCollection(ReadOnlyCollection<BaseShape> items)
            : base(items)
        {
        }
        #endregion
        #region Methods

        /// <summary>
        /// Appends the shapes of the given collection that this one does not hold yet and raises
        /// one event for all of them.
        /// </summary>
        public void Add(ShapeCollection shapes)
        {
            List<BaseShape> added = new List<BaseShape>(shapes);
            added.RemoveAll(Items.Contains);
            foreach (BaseShape shape in added)
            {
                Items.Add(shape);
            }
            if (added.Count > 0)
                OnShapeCollectionChanged(new ShapeCollectionChangedEventArgs(added, null));
        }

        /// <summary>
        /// Removes the given shapes that this collection holds and raises one event for them.
        /// </summary>
        public void Remove(ShapeCollection shapes)
        {
            List<BaseShape> removed = new List<BaseShape>();
            foreach (BaseShape shape in new List<BaseShape>(shapes))
            {
                if (Items.Remove(shape))
                    removed.Add(shape);
            }
            if (removed.Count > 0)
                OnShapeCollectionChanged(new ShapeCollectionChangedEventArgs(null, removed));
        }

        /// <summary>
        /// The union of the shapes' bounds; Rect.Empty when there are no shapes.
        /// </summary>
        public Rect GetBounds()
        {
            Rect bounds = Rect.Empty;
            foreach (BaseShape shape in this)
            {
                bounds.Union(shape.GetBounds());
            }
            return bounds;
        }

        public void Transform(Matrix matrix)
        {
            foreach (BaseShape shape in this)
            {
                shape.Transform(matrix);
            }
        }

        /// <summary>
        /// The shapes that touch the rectangle, in their order here.
        /// </summary>
        public ShapeCollection HitTest(Rect boundRect)
        {
            ShapeCollection hits = new ShapeCollection();
            foreach (BaseShape shape in this)
            {
                if (shape.HitTest(boundRect))
                    hits.Items.Add(shape);
            }
            return hits;
        }

        public ShapeCollection Clone()
        {
            ShapeCollection clone = new ShapeCollection();
            foreach (BaseShape shape in this)
            {
                clone.Items.Add(shape.Clone());
            }
            return clone;
        }

        /// <summary>
        /// Each shape's bytes in a list, serialized and compressed as LayerCollection saves its
        /// layers.
        /// </summary>
        public byte[] Save()
        {
            List<byte[]> items = new List<byte[]>(Count);
            foreach (BaseShape shape in this)
            {
                items.Add(shape.ToBytes());
            }
            return items.ConvertObjectToByteArray().Compress();
        }
        #endregion
        #region Collection Overrides

        protected override void InsertItem(int index, BaseShape item)
        {
            base.InsertItem(index, item);
            OnShapeCollectionChanged(new ShapeCollectionChangedEventArgs(new[] { item }, null, index));
        }

        protected override void RemoveItem(int index)
        {
            BaseShape removed = Items[index];
            base.RemoveItem(index);
            OnShapeCollectionChanged(new ShapeCollectionChangedEventArgs(null, new[] { removed }, index));
        }

        protected override void SetItem(int index, BaseShape item)
        {
            BaseShape removed = Items[index];
            base.SetItem(index, item);
            OnShapeCollectionChanged(new ShapeCollectionChangedEventArgs(new[] { item }, new[] { removed }, index));
        }

        protected override void ClearItems()
        {
            List<BaseShape> removed = new List<BaseShape>(Items);
            base.ClearItems();
            if (removed.Count > 0)
                OnShapeCollectionChanged(new ShapeCollectionChangedEventArgs(null, removed));
        }

        private void OnShapeCollectionChanged(ShapeCollectionChangedEventArgs e)
        {
            ShapeCollectionChangedEventHandler handler = ShapeCollectionChanged;
            if (handler != null)
                handler(this, e);
        }
        #endregion
        #region ReadOnlyShapeCollection

        /// <summary>
        /// A fixed copy of some shapes: any change throws NotSupportedException.
        /// </summary>
        public class ReadOnlyShapeCollection : ShapeCollection
        {
            public ReadOnlyShapeCollection(IEnumerable<BaseShape> shapes)
                : base(new List<BaseShape>(shapes).AsReadOnly())
            {
            }
        }
        #endregion
    }
}
