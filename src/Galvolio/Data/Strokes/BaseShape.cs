using System;
using System.Windows;
using System.Windows.Media;

namespace Galvolio.Data.Strokes
{
    /// <summary>
    /// A drawable shape with a brush and stroke attributes. Any change that alters how the shape
    /// looks raises Invalidated, which the renderers and presenters redraw on.
    /// </summary>
    public abstract class BaseShape
    {
        #region Members
        private Brush m_strokeBrush;
        private StrokeAttributes m_strokeAttributes;
        #endregion
        #region Ctor

        protected BaseShape(Brush strokeBrush, StrokeAttributes attributes)
        {
            m_strokeBrush = strokeBrush;
            m_strokeAttributes = attributes;
        }
        #endregion
        #region Events

        public event EventHandler Invalidated;

        protected void OnInvalidate(EventArgs e)
        {
            EventHandler handler = Invalidated;
            if (handler != null)
                handler(this, e);
        }
        #endregion
        #region Properties

        public Brush StrokeBrush
        {
            get { return m_strokeBrush; }
            set
            {
                m_strokeBrush = value;
                OnInvalidate(EventArgs.Empty);
            }
        }

        public StrokeAttributes StrokeAttributes
        {
            get { return m_strokeAttributes; }
            set
            {
                m_strokeAttributes = value;
                OnInvalidate(EventArgs.Empty);
            }
        }
        #endregion
        #region Abstract Methods

        public abstract bool HitTest(Point point);

        public abstract bool HitTest(Rect boundRect);

        public abstract void Transform(Matrix matrix);

        public abstract Rect GetBounds();

        public abstract void Render(DrawingContext drawingContext);

        public abstract BaseShape Clone();

        /// <summary>
        /// The shape in a form that ShapeCollection's byte[] constructor reads back.
        /// </summary>
        public abstract byte[] ToBytes();
        #endregion
    }
}
