/*
 * A drawn shape whose stored geometry is a single PathGeometry outline. The outline is built from
 * stylus points by turning a WPF Ink Stroke into an outlined path using the shape's
 * StrokeAttributes. Hit testing, boolean combination with other geometries, transformation and
 * bounds all work on that one path, and each method that changes it calls OnInvalidate. Render
 * fills the path with StrokeBrush at the attribute opacity, and ToBytes saves the shape as XAML
 * text and then serializes that string.
 */
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;

namespace Galvolio.Data.Strokes
{
    public class Shape : BaseShape
    {
        #region Members
        private System.Windows.Media.PathGeometry m_strokeGeometry;
        /// <summary>
        /// Created and frozen once in the static constructor and shared by every instance. It is
        /// used only for the outline test in HitTest(Point).
        /// </summary>
        private static readonly System.Windows.Media.Pen m_outlinePen;
        #endregion
        #region Ctr/Static Ctr

        static Shape()
        {
            m_outlinePen = new System.Windows.Media.Pen(Brushes.Transparent, 1);
            m_outlinePen.Freeze();
        }

        /// <summary>
        /// Leaves the geometry null and passes null brush and attributes, so the geometry must be
        /// assigned before hit testing, transforming or rendering.
        /// </summary>
        public Shape(): base(null, null)
        {
        }

        /// <summary>
        /// Used by Clone to wrap an existing geometry without rebuilding it from points.
        /// </summary>
        private Shape(System.Windows.Media.PathGeometry geometry, System.Windows.Media.Brush strokeBrush, StrokeAttributes attributes)
            : base(strokeBrush, attributes)
        {
            this.m_strokeGeometry = geometry;
        }

        public Shape(System.Windows.Input.StylusPointCollection points) : this(points, System.Windows.Media.Brushes.Black, new StrokeAttributes())
        {
            
        }

        public Shape(System.Windows.Input.StylusPointCollection points, System.Windows.Media.Brush strokeBrush, StrokeAttributes attributes)
            : base(strokeBrush, attributes)
        {
            Stroke stroke = new System.Windows.Ink.Stroke(points);
            // GetGeometry gives the area the stroke covers with the converted tip settings.
            // GetOutlinedPathGeometry turns that area into a path that can be filled and combined.
            this.m_strokeGeometry = stroke.GetGeometry(this.StrokeAttributes.ToDrawingAttributes()).GetOutlinedPathGeometry();
        }
        #endregion
        #region Public Properties

        public System.Windows.Media.PathGeometry Geometry
        {
            get { return m_strokeGeometry; }
            set { m_strokeGeometry = value; }
        }
        #endregion
        #region Public Methods

        public override bool HitTest(Point point)
        {
            // A hit is either inside the filled area or on the outline within the 1-unit pen.
            return this.Geometry.FillContains(point)|| this.Geometry.StrokeContains(m_outlinePen, point);
        }

        public override bool HitTest(Rect boundRect)
        {
            // Compares bounding boxes only, so a rectangle that touches the box but not the path
            // still counts as a hit.
            return Geometry.Bounds.IntersectsWith(boundRect);
        }

        public virtual bool HitTest(System.Windows.Media.Geometry geometryData)
        {
            IntersectionDetail result = m_strokeGeometry.FillContainsWithDetail(geometryData);
            // NotCalculated is treated like Empty, meaning no hit. Any other detail counts as an
            // overlap.
            if (result != System.Windows.Media.IntersectionDetail.Empty && result != System.Windows.Media.IntersectionDetail.NotCalculated) return true;
            result = m_strokeGeometry.StrokeContainsWithDetail(new System.Windows.Media.Pen(Brushes.Black, 1), geometryData);
            if (result != System.Windows.Media.IntersectionDetail.Empty && result != System.Windows.Media.IntersectionDetail.NotCalculated) return true;
           
            return false;
        }

        public void IntersectGeometry(System.Windows.Media.Geometry geometry)
        {
            // Geometry.Combine returns a new geometry, so the stored path is replaced rather than
            // edited. The same holds for the three methods below.
            m_strokeGeometry = System.Windows.Media.Geometry.Combine(m_strokeGeometry, geometry, System.Windows.Media.GeometryCombineMode.Intersect, null);
            OnInvalidate(null);
        }
        public void ExcludeGeometry(System.Windows.Media.Geometry geometry)
        {
            m_strokeGeometry = System.Windows.Media.Geometry.Combine(m_strokeGeometry, geometry, System.Windows.Media.GeometryCombineMode.Exclude, null);
            OnInvalidate(null);
        }
        public void UnionGeometry(System.Windows.Media.Geometry geometry)
        {
            m_strokeGeometry = System.Windows.Media.Geometry.Combine(m_strokeGeometry, geometry, System.Windows.Media.GeometryCombineMode.Union, null);
            OnInvalidate(null);
        }
        public void XorGeometry(System.Windows.Media.Geometry geometry)
        {
            m_strokeGeometry = System.Windows.Media.Geometry.Combine(m_strokeGeometry, geometry, System.Windows.Media.GeometryCombineMode.Xor, null);
            OnInvalidate(null);
        }

        public override void Transform(System.Windows.Media.Matrix matrix)
        {
            if (m_strokeGeometry.Transform != null)
            {
                Matrix newMatrix = m_strokeGeometry.Transform.Value;
                // Append applies the new matrix after the existing one. For example, an existing
                // translate of 10 in x followed by a scale of 2 maps x = 5 to 15 and then to 30.
                newMatrix.Append(matrix);
                m_strokeGeometry.Transform = new MatrixTransform(newMatrix);
            }
            else
            {
                m_strokeGeometry.Transform = new MatrixTransform(matrix);
            }
            OnInvalidate(null);
        }

        public override Rect GetBounds()
        {
            return m_strokeGeometry.Bounds;
        }
        public override void Render(System.Windows.Media.DrawingContext drawingContext)
        {
            drawingContext.PushOpacity(this.StrokeAttributes.Opacity);
            // A null pen means only the fill is drawn. The opacity pushed above must be removed by
            // the Pop that follows.
            drawingContext.DrawGeometry(StrokeBrush, null, m_strokeGeometry);
            drawingContext.Pop();
        }
        public override BaseShape Clone()
        {
            // The geometry is copied, but the same StrokeBrush and StrokeAttributes references are
            // passed on.
            return new Shape(this.Geometry.Clone(), StrokeBrush,this.StrokeAttributes);
        }

        public override byte[] ToBytes()
        {
            // XamlWriter.Save writes the shape's public properties as XAML. That string is then
            // serialized with BinaryFormatter.
            string shapeXaml = System.Windows.Markup.XamlWriter.Save(this);
            return CompressionHelper.ConvertObjectToByteArray(shapeXaml);
        }
 
        #endregion
    }
}
