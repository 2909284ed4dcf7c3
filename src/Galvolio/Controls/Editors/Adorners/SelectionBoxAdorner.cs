/*
 * Draws a dashed rectangle around the bounds of the current layer's selected shapes, with eight
 * square handles at its corners and edge midpoints and a round handle centred 15 units above the
 * top edge, and tells callers which of these a point falls on. OnRender and SelectionHandleHitTest
 * both place handles with GetHandleRect. OnRender draws the small, uninflated squares, while hit
 * testing uses inflated ones, so the clickable area is larger than what is drawn. The selection
 * bounds are read again on every render and every hit test, and the adorner redraws whenever the
 * canvas raises Invalidated.
 */
using System;

using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;

using Galvolio.Controls.Editors.EditingServices;
using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors.Adorners
{
  internal class SelectionBoxAdorner : Adorner
  {
    public SelectionBoxAdorner(DrawCanvas editor)
            : base(editor)
    {
      if (editor == null) throw new ArgumentNullException("editor", "editor parameter cannot be null.");
      // Turning off hit testing keeps the adorner from taking mouse input meant for the canvas, so
      // handle detection only happens through SelectionHandleHitTest.
      IsHitTestVisible = false;

      // Dashes and gaps are each 4.5 units (BoxSideWidth 4 plus 0.5); WPF scales dash entries by
      // pen thickness, which is 1 here, so the lengths stand as given.
      DoubleCollection dashArray = new DoubleCollection();
      dashArray.Add(BoxSideWidth + .5);
      dashArray.Add(BoxSideWidth + .5);

      m_drawCanvas = editor;
      // OnRender reads the selection bounds fresh each time, so redrawing on every Invalidated
      // keeps the box in step with the selection.
      m_drawCanvas.Invalidated += (a, b) => InvalidateVisual();

      m_linePen = new Pen(Brushes.RosyBrown, LineThickness);
      // The offset of 2.25 is half of one 4.5 dash, which shifts where the pattern starts along
      // each side.
      m_linePen.DashStyle = new DashStyle(dashArray, 2.25);
      m_linePen.DashCap = PenLineCap.Flat;
      // Frozen pens and brushes cannot be changed afterwards, so a style change means building new
      // ones here.
      m_linePen.Freeze();

      m_borderAdornerPenBrush = new Pen(new SolidColorBrush(Color.FromRgb(132, 146, 222)), LineThickness);
      m_borderAdornerPenBrush.Freeze();
      m_extrasAdornerPenBrush = new Pen(new SolidColorBrush(Color.FromRgb(46, 195, 39)), LineThickness);
      m_extrasAdornerPenBrush.Freeze();

      m_borderAdornerFillBrush = new LinearGradientBrush(Color.FromRgb(240, 242, 255), Color.FromRgb(180, 207, 248), 45);
      m_borderAdornerFillBrush.Freeze();
      m_extrasAdornerFillBrush = new LinearGradientBrush(Color.FromRgb(185, 252, 175), Color.FromRgb(97, 252, 73), 45);
      m_extrasAdornerFillBrush.Freeze();
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
      ShapeCollection selectedStrokes = m_drawCanvas.CurrentLayer.SelectedShapes;
      Rect layerRect = selectedStrokes.GetBounds();

      drawingContext.DrawRectangle(Brushes.Transparent, m_linePen, layerRect);
      // Passing inflate false draws each handle as a 4 by 4 square centred on its control point,
      // smaller than the 10 by 10 area used for hit testing.
      drawingContext.DrawRectangle(m_borderAdornerFillBrush, m_borderAdornerPenBrush, GetHandleRect(SelectionBoxHitResult.TopLeft, layerRect, false));
      drawingContext.DrawRectangle(m_borderAdornerFillBrush, m_borderAdornerPenBrush, GetHandleRect(SelectionBoxHitResult.Top, layerRect, false));
      drawingContext.DrawRectangle(m_borderAdornerFillBrush, m_borderAdornerPenBrush, GetHandleRect(SelectionBoxHitResult.TopRight, layerRect, false));
      drawingContext.DrawRectangle(m_borderAdornerFillBrush, m_borderAdornerPenBrush, GetHandleRect(SelectionBoxHitResult.Right, layerRect, false));
      drawingContext.DrawRectangle(m_borderAdornerFillBrush, m_borderAdornerPenBrush, GetHandleRect(SelectionBoxHitResult.BottomRight, layerRect, false));
      drawingContext.DrawRectangle(m_borderAdornerFillBrush, m_borderAdornerPenBrush, GetHandleRect(SelectionBoxHitResult.Bottom, layerRect, false));
      drawingContext.DrawRectangle(m_borderAdornerFillBrush, m_borderAdornerPenBrush, GetHandleRect(SelectionBoxHitResult.BottomLeft, layerRect, false));
      drawingContext.DrawRectangle(m_borderAdornerFillBrush, m_borderAdornerPenBrush, GetHandleRect(SelectionBoxHitResult.Left, layerRect, false));
      {
        // The Rotate rectangle comes back inflated whatever the flag says, so the circle is 10
        // wide with radius 5, centred 15 units above the midpoint of the top edge.
        Rect rotateRect = GetHandleRect(SelectionBoxHitResult.Rotate, layerRect, false);

        double rawRadiusX = rotateRect.Width / 2;
        double rawRadiusY = rotateRect.Height / 2;

        double centerX = rotateRect.Left + (rotateRect.Width / 2);
        double centerY = rotateRect.Top + (rotateRect.Height / 2);

        drawingContext.DrawEllipse(m_extrasAdornerFillBrush, m_extrasAdornerPenBrush, new Point(centerX, centerY), rawRadiusX, rawRadiusY);
      }
      base.OnRender(drawingContext);
    }

    #region Hit-Test

    /// <summary>
    /// Returns the first inflated handle that contains the point, checking corners and edges
    /// clockwise from TopLeft, then Rotate, then the bounds grown by BoxSideWidth. The result is
    /// None when the bounds are empty or nothing matches. The order decides overlaps on small
    /// selections: with a selection 6 wide, TopLeft spans Left−5 to Left+5 and Top spans Left−2 to
    /// Left+8, so a point at Left+1 on the top edge reports TopLeft.
    /// </summary>
    public SelectionBoxHitResult SelectionHandleHitTest(Point point)
    {
      SelectionBoxHitResult hitTestResult = SelectionBoxHitResult.None;

      ShapeCollection selectedStrokes = m_drawCanvas.CurrentLayer.SelectedShapes;

      Rect layerRect = selectedStrokes.GetBounds();

      if (!layerRect.IsEmpty)
      {
        if (GetHandleRect(SelectionBoxHitResult.TopLeft, layerRect).Contains(point))
        {
          return SelectionBoxHitResult.TopLeft;
        }
        if (GetHandleRect(SelectionBoxHitResult.Top, layerRect).Contains(point))
        {
          return SelectionBoxHitResult.Top;
        }
        if (GetHandleRect(SelectionBoxHitResult.TopRight, layerRect).Contains(point))
        {
          return SelectionBoxHitResult.TopRight;
        }
        if (GetHandleRect(SelectionBoxHitResult.Right, layerRect).Contains(point))
        {
          return SelectionBoxHitResult.Right;
        }
        if (GetHandleRect(SelectionBoxHitResult.BottomRight, layerRect).Contains(point))
        {
          return SelectionBoxHitResult.BottomRight;
        }
        if (GetHandleRect(SelectionBoxHitResult.Bottom, layerRect).Contains(point))
        {
          return SelectionBoxHitResult.Bottom;
        }
        if (GetHandleRect(SelectionBoxHitResult.BottomLeft, layerRect).Contains(point))
        {
          return SelectionBoxHitResult.BottomLeft;
        }
        if (GetHandleRect(SelectionBoxHitResult.Left, layerRect).Contains(point))
        {
          return SelectionBoxHitResult.Left;
        }
        if (GetHandleRect(SelectionBoxHitResult.Rotate, layerRect).Contains(point))
        {
          return SelectionBoxHitResult.Rotate;
        }
        // Growing the bounds by 4 on each side lets a point up to 4 units outside the selection
        // still count as Selection.
        if (hitTestResult == SelectionBoxHitResult.None && Rect.Inflate(layerRect, BoxSideWidth, BoxSideWidth).Contains(point))
        {
          return SelectionBoxHitResult.Selection;
        }
      }
      return hitTestResult;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// The hit-test overload always inflates, giving 10 by 10 target areas.
    /// </summary>
    private static Rect GetHandleRect(SelectionBoxHitResult hitResult, Rect rectWireFrame)
    {
      return GetHandleRect(hitResult, rectWireFrame, true);
    }

    /// <summary>
    /// Builds a BoxSideWidth square centred on the handle's control point and, when inflate is set,
    /// grows it by 3 on each side. For example, TopLeft of a rectangle at (100,50) gives (98,48)
    /// sized 4 by 4, or (95,45) sized 10 by 10 when inflated.
    /// </summary>
    private static Rect GetHandleRect(SelectionBoxHitResult hitResult, Rect rectWireFrame, bool inflate)
    {
      Point controlPoint = new Point();

      switch (hitResult)
      {
        case SelectionBoxHitResult.TopLeft:
          controlPoint = new Point(rectWireFrame.Left, rectWireFrame.Top);
          break;

        case SelectionBoxHitResult.Top:
          controlPoint = new Point(rectWireFrame.Left + rectWireFrame.Width / 2, rectWireFrame.Top);
          break;

        case SelectionBoxHitResult.TopRight:
          controlPoint = new Point(rectWireFrame.Right, rectWireFrame.Top);
          break;

        case SelectionBoxHitResult.Right:
          controlPoint = new Point(rectWireFrame.Right, rectWireFrame.Top + rectWireFrame.Height / 2);
          break;

        case SelectionBoxHitResult.BottomRight:
          controlPoint = new Point(rectWireFrame.Right, rectWireFrame.Bottom);
          break;

        case SelectionBoxHitResult.Bottom:
          controlPoint = new Point(rectWireFrame.Left + rectWireFrame.Width / 2, rectWireFrame.Bottom);
          break;

        case SelectionBoxHitResult.BottomLeft:
          controlPoint = new Point(rectWireFrame.Left, rectWireFrame.Bottom);
          break;

        case SelectionBoxHitResult.Left:
          controlPoint = new Point(rectWireFrame.Left, rectWireFrame.Top + rectWireFrame.Height / 2);
          break;

        // Rotate returns early from this case, so its rectangle is inflated whether or not inflate
        // is set.
        case SelectionBoxHitResult.Rotate:
          controlPoint = new Point(rectWireFrame.Left + rectWireFrame.Width / 2, rectWireFrame.Top - 15);
          Rect rotateRect = new Rect(controlPoint.X - BoxSideWidth / 2, controlPoint.Y - BoxSideWidth / 2, BoxSideWidth, BoxSideWidth);
          rotateRect.Inflate(BoxSideWidth - 1, BoxSideWidth - 1);
          return rotateRect;
      }

      // Any value without a case of its own, such as None or Selection, reaches this line with the
      // default control point (0,0).
      Rect rectHandle = new Rect(controlPoint.X - BoxSideWidth / 2, controlPoint.Y - BoxSideWidth / 2, BoxSideWidth, BoxSideWidth);

      if( inflate ) rectHandle.Inflate(BoxSideWidth - 1, BoxSideWidth - 1);

      return rectHandle;
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// BoxSideWidth sets the handle size, the inflation amount, the dash length and the selection
    /// margin, so changing it changes all four.
    /// </summary>
    private const double BoxSideWidth = 4;
    private const double LineThickness = 1;

    private readonly DrawCanvas m_drawCanvas;

    // Brushes and pens used to draw ink canvas elements 
    private readonly Pen m_linePen;
    private readonly Brush m_borderAdornerFillBrush;
    private readonly Brush m_extrasAdornerFillBrush;
    private readonly Pen m_borderAdornerPenBrush;
    private readonly Pen m_extrasAdornerPenBrush;

    #endregion
  }
}
