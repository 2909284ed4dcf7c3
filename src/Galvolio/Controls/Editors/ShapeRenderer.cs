using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors
{
    /// <summary>
    /// Keeps one DrawingVisual per shape under m_shapeVisuals, ordered like the shape collection.
    /// m_visuals must hold exactly the shapes of m_shapes, since lookups on invalidation and
    /// removal throw for unknown shapes.
    /// </summary>
    internal class ShapeRenderer
    {
        #region Fields
        private Galvolio.Data.Strokes.ShapeCollection m_shapes;
        private readonly Dictionary<BaseShape, ShapeVisual> m_visuals;
        private readonly ContainerVisual m_shapeVisuals = new ContainerVisual();
        private readonly ContainerVisual m_rootVisual = new ContainerVisual();


        #endregion


        #region Constructor
        
        internal ShapeRenderer()
        {
            // Shape visuals live in a child container, so callers host RootVisual while the
            // renderer inserts and removes only inside m_shapeVisuals.
            m_rootVisual.Children.Add(m_shapeVisuals);
            m_visuals = new Dictionary<BaseShape, ShapeVisual>();
       }

        #endregion

        #region Internals

        internal Visual RootVisual
        {
            get
            {
                return m_rootVisual;
            }
        }


        internal ShapeCollection Shapes 
        {
            get
            {
                // Created lazily; the first read makes an empty collection and subscribes to it.
                if (Object.ReferenceEquals(m_shapes, null))
                {
                    m_shapes = new ShapeCollection();

                    //Subscribe so that anytime the collection changes we can
                    //trigger a re-rendering of the image
                    m_shapes.ShapeCollectionChanged += OnShapesChanged;
                }

                return m_shapes;
            }

            set
            {
                if (Object.ReferenceEquals(value, null))
                    throw new ArgumentNullException("value");

                // Assigning the collection already in use does nothing, so visuals are not rebuilt
                // and the handler is not subscribed twice.
                if (!Object.ReferenceEquals(value, m_shapes))
                {
                    if (Object.ReferenceEquals(m_shapes, null) == false)
                    {
                        //Unsubscribe from event since we are now using this new
                        //Shape collection
                        m_shapes.ShapeCollectionChanged -= OnShapesChanged;

                        //Clear stale brush visuals

                        foreach (ShapeVisual visual in m_visuals.Values)
                        {
                            // Unhook invalidation before detaching, so shapes from the old
                            // collection no longer call back into this renderer.
                            StopListeningOnShapesEvents(visual.Shape);
                            DetachVisual(visual);
                        }

                        //Clear dictionary
                        m_visuals.Clear();

                    }

                    m_shapes = value;

                    //Build every brush shape visual
                    foreach (BaseShape brushStroke in m_shapes)
                    {
                        ShapeVisual shapeVisual = new ShapeVisual(brushStroke);
                        // Dictionary.Add throws ArgumentException if the same shape instance
                        // appears twice in the collection.
                        m_visuals.Add(brushStroke, shapeVisual);

                        StartListeningOnShapesEvents(shapeVisual.Shape);
                        // True because visuals are added one by one while m_shapes is already
                        // complete, so the shape's position must be searched for.
                        AttachVisual(shapeVisual, true);
                    }

                    //Subscribe to new collection's changes
                    m_shapes.ShapeCollectionChanged += OnShapesChanged;
                }
            }
        }

        #endregion

        #region Privates

        /// <summary>
        /// Places the visual directly after the nearest earlier shape whose visual is already
        /// attached, or at the front if there is none. Child order decides drawing order, so later
        /// shapes draw on top.
        /// </summary>
        private void AttachVisual(ShapeVisual shapeVisual, Boolean buildingShapeCollection)
        {
            int index;

            //Everything in m_visuals is a shape, but it may not be at the same index
            //since nothing is in the the OnShapeCollectionChanged event
            //This is only an issue if we are building the entire shape collection at once
            //and it's unordered.

            if (buildingShapeCollection)
            {
                BaseShape shape = shapeVisual.Shape;
                // During a rebuild this shape was just added as entry number m_visuals.Count, so
                // its index cannot be higher than Count - 1. The third shape built starts the scan
                // at index 2. If it is not found, the index ends at -1 and the visual goes to the
                // front.
                index = Math.Min(m_visuals.Count, m_shapes.Count) - 1;

                for (; index >= 0; index--)
                {
                    if (Object.ReferenceEquals(m_shapes[index], shape))
                    {
                        break;
                    }
                }
            }
            else
            {
                // IndexOf returns -1 for a shape not in the collection, which leads to insertion
                // at the front.
                index = m_shapes.IndexOf(shapeVisual.Shape);

            }

            //Try to add this shape some place that maintains it's relative order
            //in the list of shapes
            for (; index >= 0; index--)
            {
                BaseShape shape = m_shapes[index];
                ShapeVisual visualTest;

                // The shape's own entry is met first but has no parent yet, so the scan moves on
                // to earlier shapes.
                if (m_visuals.TryGetValue(shape, out visualTest))
                {
                    if (Object.ReferenceEquals(VisualTreeHelper.GetParent(visualTest), null) == false)
                    {
                        VisualCollection visualCollection = ((ContainerVisual)(VisualTreeHelper.GetParent(visualTest))).Children;
                        int visualIndex = visualCollection.IndexOf(visualTest);

                        // Inserted into the neighbour's own container, right after it.
                        visualCollection.Insert(visualIndex + 1, shapeVisual);

                        break;
                    }
                }
            }

            //So if this brushstroke didn't slot ANYWHERE in m_visuals of the
            //list just insert it at the front.
            if (index < 0)
            {
                // Index 0 is drawn first, beneath every other shape.
                m_shapeVisuals.Children.Insert(0, shapeVisual);
            }
        }


        private void DetachVisual(Visual visual)
        {
            // The parent must be a ContainerVisual. A visual that was never attached has no parent
            // and is ignored.
            ContainerVisual parent = (ContainerVisual)(VisualTreeHelper.GetParent(visual));
            if (Object.ReferenceEquals(parent, null) == false)
            {
                parent.Children.Remove(visual);
            }
        }

        #endregion



        #region Event Handlers

        /// <summary>
        /// Redraws only the visual of the shape that raised Invalidated. An untracked shape throws
        /// ArgumentException.
        /// </summary>
        private void OnShapesInvalidated(Object sender,  EventArgs eventArgs)
        {
            BaseShape shape = (BaseShape)sender;
            ShapeVisual shapeVisual;

            //Try to find this particular shape's visual
            if (!m_visuals.TryGetValue(shape, out shapeVisual))            
            {
                throw new ArgumentException("Unknown Brush Shape");
            }

            shapeVisual.Update();
        }


        private void OnShapesChanged(object sender, ShapeCollectionChangedEventArgs e)
        {
            ShapeCollection added = e.Added;
            ShapeCollection removed = e.Removed;

            //Deal with ALL added Brush Strokes
            foreach (BaseShape addedShape in added)
            {
                //Let's build a visual for that brush stroke!
                // Each shape may have only one visual; adding a tracked shape again throws before
                // any state changes.
                if (m_visuals.ContainsKey(addedShape))
                {
                    throw new ArgumentException("Duplicate Brush Stroke Added");
                }

                //Build the visual
                ShapeVisual addedVisual = new ShapeVisual(addedShape);

                //hook it up with the brushStroke
                m_visuals.Add(addedShape, addedVisual);

                //subscribe to invalidation event
                StartListeningOnShapesEvents(addedVisual.Shape);

                //Place the visual somewhere in the visual collection
                AttachVisual(addedVisual, false);
            }


            //Deal with ALL removed Brush Strokes
            foreach (BaseShape removedShape in removed)
            {
                //Let's delete a visual for that brush stroke..not so hard
                //This just removes the visual,  doesn't dispose it though
                // Every removed shape must have a visual, otherwise ArgumentException is thrown
                // before the dictionary is touched.
                ShapeVisual visualRemove;

                //We should always be able to find it
                if (!m_visuals.TryGetValue(removedShape, out visualRemove))
                {
                    throw new ArgumentException("Unknown Brush Stroke");
                }

                //We found the removed brush stragglers visuals remove ALL of them
                DetachVisual(visualRemove);

                //unhook from subscription
                StopListeningOnShapesEvents(visualRemove.Shape);

                //Remove from dicitonary
                m_visuals.Remove(removedShape);
            }

        }


        private void StartListeningOnShapesEvents(BaseShape shape)
        {
            shape.Invalidated += OnShapesInvalidated;
        }


        private void StopListeningOnShapesEvents(BaseShape shape)
        {
            shape.Invalidated -= OnShapesInvalidated;
        }


        #endregion

        #region DrawingVisual

        /// <summary>
        /// Drawing of a single shape, redrawn whenever Update is called.
        /// </summary>
        private class ShapeVisual : DrawingVisual
        {
            #region Fields

            private readonly BaseShape m_shape;
            #endregion

            #region Internals

            internal ShapeVisual(BaseShape shape)
            {
                if (shape == null)
                    throw new ArgumentNullException("shape"); 

                m_shape = shape;
                // Rendered at construction, so the visual has content before it is attached.
                Update();
            }


            internal BaseShape Shape
            {
                get
                {
                    return m_shape;
                }
            }

            //Remove Hit-Testing..it's just irritating
            protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParams)
            {
                // Returning null means these visuals never report hits, so hit tests pass through
                // the shapes.
                return null;
            }


            internal void Update()
            {
                // RenderOpen replaces the previous content entirely; disposing the context commits
                // the new drawing.
                using(DrawingContext drawingContext = RenderOpen())
                {
                    m_shape.Render(drawingContext);
                }
            }


            #endregion
        }

        #endregion

    }
}
