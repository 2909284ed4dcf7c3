using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Galvolio.Controls.Editors.Adorners
{
  /// <summary>
  /// Dashed frame shown while a selection is dragged: the rubber band, or the selection box as it
  /// is moved, resized, rotated or skewed. BoundBox is drawn through Matrix.
  /// </summary>
  internal class SelectionFeedbackAdorner : Adorner
  {
    public SelectionFeedbackAdorner(DrawCanvas editor)
            : base(editor)
    {
      // Only draws; the canvas keeps receiving the pointer input.
      IsHitTestVisible = false;

      m_linePen = new Pen(Brushes.Black, 1);
      m_linePen.DashStyle = DashStyles.Dash;
      m_linePen.Freeze();
    }

    public Rect BoundBox
    {
      get { return m_boundBox; }
      set { m_boundBox = value; }
    }

    public Matrix Matrix
    {
      get { return m_matrix; }
      set { m_matrix = value; }
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      drawingContext.PushTransform(new MatrixTransform(m_matrix));
      drawingContext.DrawRectangle(null, m_linePen, m_boundBox);
      drawingContext.Pop();
      base.OnRender(drawingContext);
    }

    #region Private Fields

    private readonly Pen m_linePen;
    private Rect m_boundBox = Rect.Empty;
    private Matrix m_matrix = Matrix.Identity;

    #endregion
  }
}
