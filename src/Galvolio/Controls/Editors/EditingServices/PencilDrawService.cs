/*
 * Draws freehand shapes on a DrawCanvas. While the service is active, the canvas's dynamic
 * renderer is enabled. A stroke begins with a fresh point collection and clones of the canvas fill
 * and stroke attributes; each later batch of points is appended. When input ends with commit, a
 * Shape is built, added to the current layer and pushed as an undoable command. The cursor is
 * cached and rebuilt only under the condition checked in GetCurrentCursor.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Galvolio.Data.Strokes;
using Galvolio.Controls.Editors.UndoRedo;
using Galvolio.Controls.Helpers.Cursors;

namespace Galvolio.Controls.Editors.EditingServices
{
	/// <summary>
	/// Summary description for PencilDrawService.
	/// </summary>
	internal class PencilDrawService : DrawCanvasEditModeService
	{
		public PencilDrawService( DrawCanvas canvas ) : base( canvas )
		{
			// The point collection being null means that no stroke is in progress.
			m_stylusPoints = null;
		}

		#region DrawCanvasModeService Members

		protected override void OnActivate()
		{
			if ( DrawCanvas.InternalDynamicRenderer != null )
			{
				DrawCanvas.InternalDynamicRenderer.Enabled = true;
				// The renderer is refreshed after it is enabled or disabled so that it picks up
				// the change.
				DrawCanvas.UpdateDynamicRenderer();
			}
		}

		protected override void OnDeactivate()
		{
			if ( DrawCanvas.InternalDynamicRenderer != null )
			{
				DrawCanvas.InternalDynamicRenderer.Enabled = false;
				DrawCanvas.UpdateDynamicRenderer();
			}
		}

		protected override Cursor GetCurrentCursor()
		{
			// Because && binds tighter than ||, the cursor is rebuilt when none is cached, or when
			// both the fill and the stroke attributes differ from the copies it was built from.
			if ( CachedCursor == null ||
			     m_cursorPaintAttributes != DrawCanvas.Fill
			     && m_cursorInkAttributes != DrawCanvas.StrokeAttributes )
			{
				m_cursorPaintAttributes = DrawCanvas.Fill.Clone();
				m_cursorInkAttributes = DrawCanvas.StrokeAttributes.Clone();
				// Offsets are zeroed so that only the scale, rotation or skew of the element
				// shapes the pen tip. For example, scale 2 with a shift of (10, 10) leaves scale
				// 2. A matrix with no inverse is not applied.
				var trans = GetElementTransformMatrix();
				if ( !trans.IsIdentity )
				{
					trans *= m_cursorInkAttributes.StylusTrasform;
					trans.OffsetX = 0;
					trans.OffsetY = 0;
					if ( trans.HasInverse )
					{
						m_cursorInkAttributes.StylusTrasform = trans;
					}
				}
				CachedCursor = CursorManager.GetPenCursor( m_cursorPaintAttributes, m_cursorInkAttributes, true,
				                                           DrawCanvas.FlowDirection == FlowDirection.RightToLeft );
			}

			return CachedCursor;
		}

		protected override void StylusInputBegin( StylusPointCollection stylusPoints )
		{
			// The incoming points are copied into a new collection with the same point description
			// and room for 100 points.
			m_stylusPoints = new StylusPointCollection( stylusPoints.Description, 100 );
			m_stylusPoints.Add( stylusPoints );

			// The attributes are cloned so that changes to the canvas fill or stroke during the
			// stroke do not change the shape being drawn.
			m_internalPaintAttributes = DrawCanvas.Fill.Clone();
			m_internalInkAttributes = DrawCanvas.StrokeAttributes.Clone();

			DrawCanvas.InvalidateCursor( this );
		}

		protected override void StylusInputContinue( StylusPointCollection stylusPoints )
		{
			if ( m_stylusPoints == null )
			{
				// Points that arrive with no stroke begun are not collected; Commit(false) is
				// called instead.
				Commit( false );
			}
			else
				m_stylusPoints.Add( stylusPoints );
		}

		protected override void StylusInputEnd( bool commit )
		{
			try
			{
				if ( commit && m_stylusPoints != null )
				{
					Shape shape = new Shape( m_stylusPoints, m_internalPaintAttributes, m_internalInkAttributes );
					DrawCanvas.CurrentLayer.Shapes.Add( shape );
					// The new shape goes in the first slot and null in the second; the erase
					// service uses these slots for the new shape and the replaced one.
					CommandItem cmd = new ShapesAddedOrRemovedCI( DrawCanvas.CommandStack, DrawCanvas.Mode, shape, null,
					                                              DrawCanvas.Layers.CurrentLayer );
					DrawCanvas.CommandStack.Enqueue( cmd );
				}
			}
			finally
			{
				// These run even if adding the shape throws, so the next stroke starts from a
				// clear state.
				m_stylusPoints = null;
				m_internalPaintAttributes = null;
				m_internalInkAttributes = null;
				DrawCanvas.InvalidateCursor( this );
			}
		}

		#endregion

		#region Fields

		private StylusPointCollection m_stylusPoints;
		private Brush m_internalPaintAttributes;
		private StrokeAttributes m_internalInkAttributes;

		/// <summary>
		/// These are the copies the cached cursor was built from; they are compared against the
		/// canvas values.
		/// </summary>
		private Brush m_cursorPaintAttributes;
		private StrokeAttributes m_cursorInkAttributes;

		#endregion
	}
}
