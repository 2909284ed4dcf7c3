/*
 * Draws live stylus strokes by filling each geometry without an outline, using either the brush
 * the base renderer passes in or its own Fill brush. The choice between them is made by
 * UseSolidColor, which is true by default.
 */
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors
{
  public class ShapeDynamicRenderer : DynamicRenderer
  {
    public bool UseSolidColor
    {
      get
      {
        return this.m_useSolidColor;
      }

      set
      {
        this.m_useSolidColor = value;
      }
    }

    public Brush Fill
    {
      get
      {
        return this.m_fill;
      }

      set
      {
        // A frozen copy is stored, so later changes to the caller's brush do not reach the
        // renderer; value must not be null.
        this.m_fill = value.Clone();
        this.m_fill.Freeze();
      }
    }

    public StrokeAttributes StrokeAttributes
    {
      get
      {
        return this.m_strokeAttributes;
      }

      set
      {
        // A copy is stored, so later changes to the caller's object do not reach this renderer.
        this.m_strokeAttributes = value.Clone();
      }
    }

    protected override void OnDraw(DrawingContext drawingContext, StylusPointCollection stylusPoints, Geometry geometry, Brush fillBrush)
    {
      // With UseSolidColor true, the brush from the base renderer is used and Fill is ignored.
      Brush background = this.m_useSolidColor ? fillBrush : this.m_fill;

      drawingContext.DrawGeometry(background, null, geometry);
    }

    private Brush m_fill = Brushes.Black;
    private StrokeAttributes m_strokeAttributes = new StrokeAttributes();
    private bool m_useSolidColor = true;
  }


}
