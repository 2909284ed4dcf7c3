/*
 * Presents a ShapeCollection as a FrameworkElement. A ShapeRenderer draws the shapes into a root
 * visual, which is the one child the constructor adds. When the collection is replaced, when items
 * are added or removed, or when a single shape raises Invalidated, the presenter moves its event
 * handlers to match, drops its cached bounds and invalidates measure. Measure then grows the
 * desired size so it reaches the right and bottom edges of the shapes' bounds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors
{
     public class ShapePresenter : FrameworkElement
    {
        #region Shapes

        /// <summary>
        /// The validate callback rejects null, so the handlers below treat the new collection as
        /// non-null. The default instance in the metadata is one object shared by the registration.
        /// </summary>
        public static readonly DependencyProperty ShapesProperty =
            DependencyProperty.Register("Shapes", typeof(ShapeCollection),
            typeof(ShapePresenter),
            new FrameworkPropertyMetadata(
            new ShapeCollection(),
            new PropertyChangedCallback(OnShapesChanged)), 
            delegate(object value) { return value != null; });
        
        public ShapeCollection Shapes
        {
            get { return (ShapeCollection)GetValue(ShapesProperty); }
            set { SetValue(ShapesProperty, value); }
        }

        /// <summary>
        /// Every change path ends here: clearing the cache makes GetBounds ask the collection again
        /// on the next measure.
        /// </summary>
        private void OnShapesChanged(object sender, EventArgs e)
        {
            m_cachedBounds = null;
            InvalidateMeasure();
        }

        /// <summary>
        /// Handles changes inside the current collection. Added shapes get an Invalidated handler
        /// and removed shapes lose theirs.
        /// </summary>
        private void OnShapesChanged(object sender, ShapeCollectionChangedEventArgs eventArgs)
        {
            SetShapesChangedHandlers((IList<BaseShape>)eventArgs.Added, (IList<BaseShape>)eventArgs.Removed);
            OnShapesChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Property-changed callback. It moves the collection-level handler from the old value to
        /// the new one, then unsubscribes every shape of the old collection and subscribes every
        /// shape of the new one.
        /// </summary>
        private static void OnShapesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ShapePresenter shapePresenter = (ShapePresenter)d;
            shapePresenter.SetShapesChangedHandlers((ShapeCollection)e.NewValue,
                (ShapeCollection)e.OldValue);
            shapePresenter.OnShapesChanged(shapePresenter, EventArgs.Empty);
        }

        private void SetShapesChangedHandlers(ShapeCollection newElements, 
            ShapeCollection oldElements)
        {
           // The old value is null only when there was no previous collection. The new value has
           // passed validation, so it is not checked.
           if (oldElements != null)
            {
                oldElements.ShapeCollectionChanged -= OnShapesChanged;
            }

            newElements.ShapeCollectionChanged += OnShapesChanged;
           
            // The renderer is pointed at the same collection, so drawing and measuring use one
            // source.
            m_shapeRenderer.Shapes = newElements;

            SetShapesChangedHandlers((IList<BaseShape>)newElements, (IList<BaseShape>)oldElements);
        }

        private void SetShapesChangedHandlers(IList<BaseShape> addedShapes, 
            IList<BaseShape> removedShapes)
        {
            
            if (removedShapes != null)
            {
                for (int i = 0; i < removedShapes.Count; i++)
                {
                    StopListeningOnShapeEvents(removedShapes[i]);
                }
            }
           
            // Removals run first, so a shape that appears in both lists ends up with exactly one
            // handler.
            for (int i = 0; i < addedShapes.Count; i++)
            {
                StartListeningOnShapeEvents(addedShapes[i]);
            }
        }

        private void StartListeningOnShapeEvents(BaseShape shape)
        {
            shape.Invalidated += OnShapesChanged;
        }

        private void StopListeningOnShapeEvents(BaseShape shape)
        {
            shape.Invalidated -= OnShapesChanged;
        }

        #endregion

        private Rect? m_cachedBounds = null;

        /// <summary>
        /// Bounds are read from the collection once and then kept until a change callback resets
        /// m_cachedBounds to null.
        /// </summary>
        private Rect GetBounds()
        {
            if (m_cachedBounds == null)
            {
                m_cachedBounds = Shapes.GetBounds();
            }

            return m_cachedBounds.Value;
        }

        #region .ctor

        public ShapePresenter()
        {
            // This collection is parented to the element, and its contents are what
            // VisualChildrenCount and GetVisualChild expose to WPF.
            m_visualCollection = new VisualCollection(this);
            
            m_shapeRenderer = new ShapeRenderer();
            m_visualCollection.Add(m_shapeRenderer.RootVisual);

            // Each presenter starts on a collection of its own, so no handler is left on the
            // shared default collection.
            Shapes = new ShapeCollection();
        }

        #endregion

        #region MeasureOverride

        /// <summary>
        /// Only the right and bottom edges are used. For example, with a base size of 0x0 and shape
        /// bounds at (10, 20) of size 100x50, the desired size becomes 110x70. Empty bounds, or
        /// bounds whose right or bottom edge is not past zero, leave the base size unchanged.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            ShapeCollection shapes = Shapes;

            Size desiredSize = base.MeasureOverride(constraint);

            if (shapes != null && shapes.Count != 0)
            {
                Rect bounds = GetBounds();

                if (!bounds.IsEmpty && bounds.Right > 0 && bounds.Bottom > 0)
                {
                    Size shapesSize = new Size(bounds.Right, bounds.Bottom);

                    desiredSize.Width = Math.Max(desiredSize.Width, shapesSize.Width);
                    desiredSize.Height = Math.Max(desiredSize.Height, shapesSize.Height);
                }
            }

            return desiredSize;
        }

        #endregion

        #region VisualChildrenCount

        protected override int VisualChildrenCount
        {
            get { return m_visualCollection.Count; }
        }

        #endregion

        #region GetVisualChild

        protected override Visual GetVisualChild(int index)
        {
            if (index < 0 || index > m_visualCollection.Count)
            {
                throw new ArgumentOutOfRangeException();
            }
         
            return m_visualCollection[index];
        }

        #endregion

        #region private members

        private readonly ShapeRenderer m_shapeRenderer;
        private readonly VisualCollection m_visualCollection;

        #endregion
    }
}
