using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Galvolio.Data.Strokes;
using Galvolio.Controls.Editors.UndoRedo;
using Galvolio.Controls.Helpers.Cursors;

namespace Galvolio.Controls.Editors.EditingServices
{
	/// <summary>
	/// Summary description for PencilEraserService.
	/// </summary>
	internal class PencilEraseService : DrawCanvasEditModeService
	{
		public PencilEraseService( DrawCanvas canvas ) : base( canvas )
		{
			m_stylusPoints = null;
		}

		#region DrawCanvasModeService Members

		/// <summary>
		/// Live ink is drawn in the background brush, so the erase stroke looks like it wipes the
		/// drawing, and paint attributes are locked while erasing.
		/// </summary>
		protected override void OnActivate()
		{
			if ( DrawCanvas.InternalDynamicRenderer != null )
			{
				DrawCanvas.InternalDynamicRenderer.Enabled = true;
				m_internalPaintAttributes = DrawCanvas.GetBackGroundBrush();
				DrawCanvas.UpdateDynamicRenderer( m_internalPaintAttributes, DrawCanvas.StrokeAttributes );
				DrawCanvas.LockPaintAttributes = true;
			}
		}

		protected override void OnDeactivate()
		{
			if ( DrawCanvas.InternalDynamicRenderer != null )
			{
				DrawCanvas.LockPaintAttributes = false;
				DrawCanvas.InternalDynamicRenderer.Enabled = false;
				DrawCanvas.UpdateDynamicRenderer();
			}
			m_internalPaintAttributes = null;
		}

		protected override Cursor GetCurrentCursor()
		{
			if ( CachedCursor == null ||
			     m_cursorPaintAttributes != DrawCanvas.Fill
			     && m_cursorInkAttributes != DrawCanvas.StrokeAttributes )
			{
				m_cursorPaintAttributes = DrawCanvas.Fill.Clone();
				m_cursorInkAttributes = DrawCanvas.StrokeAttributes.Clone();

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
			m_stylusPoints = new StylusPointCollection( stylusPoints.Description, 100 );
			m_stylusPoints.Add( stylusPoints );

			// Full opacity so the erase area covers completely instead of blending.
			m_internalInkAttributes = DrawCanvas.StrokeAttributes.Clone();
			m_internalInkAttributes.Opacity = 1.0f;
		}

		protected override void StylusInputContinue( StylusPointCollection stylusPoints )
		{
			if ( m_stylusPoints == null )
			{
				Commit( false );
			}
			else
				m_stylusPoints.Add( stylusPoints );
		}

		/// <summary>
		/// The erase stroke is first added as a shape, then the real erase runs later at Loaded
		/// priority, after the current input handling has finished.
		/// </summary>
		protected override void StylusInputEnd( bool commit )
		{
			try
			{
				if ( commit && m_stylusPoints != null )
				{
					Shape shape = new Shape( m_stylusPoints, m_internalPaintAttributes, m_internalInkAttributes );
					DrawCanvas.CurrentLayer.Shapes.Add( shape );
					Dispatcher.CurrentDispatcher.BeginInvoke( DispatcherPriority.Loaded, new DoTheEraseHandler( DoTheErase ), shape );
				}
			}
			finally
			{
				m_stylusPoints = null;
				m_internalInkAttributes = null;
				DrawCanvas.InvalidateCursor( this );
			}
		}

		private delegate void DoTheEraseHandler( Shape eraseShape );

		/// <summary>
		/// Every shape beneath the erase shape whose bounds touch it is replaced by a copy with that
		/// area cut out; a shape whose copy is left with no figures is removed from the layer.
		/// </summary>
		private void DoTheErase( Shape eraseShape )
		{
			// The erase shape is the last item, so scanning starts one below it; -1 means the
			// layer holds nothing else.
			int i = DrawCanvas.CurrentLayer.Shapes.Count - 2;
			//no shapes to erase, only the erase shape to take off again
			if ( i == -1 )
			{
				DrawCanvas.CurrentLayer.Shapes.Remove( eraseShape );
				return;
			}
			Geometry eraseArea = eraseShape.Geometry;
			List<Shape> removedShapes = new List<Shape>( i );
			// Goes backwards so removing a shape does not shift the ones not yet visited.
			for ( ; i >= 0; i-- )
			{
				Shape shape = DrawCanvas.CurrentLayer.Shapes[ i ] as Shape;
				if ( shape == null ) continue;
				//find all paths intersected by the area geometry
				if ( shape.Geometry.Bounds.IntersectsWith( eraseShape.Geometry.Bounds ) )
				{
					// The shape itself stays uncut: a cut clone takes its place, so the command can
					// put the very shape back on undo and the clone again on redo.
					Shape cut = (Shape)shape.Clone();
					cut.ExcludeGeometry( eraseArea );
					if ( cut.Geometry.Figures.Count == 0 )
					{
						DrawCanvas.CurrentLayer.Shapes.Remove( shape );
						cut = null;
					}
					else
						DrawCanvas.CurrentLayer.Shapes[ i ] = cut;
					CommandItem cmd = new ShapesAddedOrRemovedCI( DrawCanvas.CommandStack, DrawCanvas.Mode, cut, shape,
					                                              DrawCanvas.Layers.CurrentLayer );
					DrawCanvas.CommandStack.Enqueue( cmd );
				}
			}
			//remove the erase shape from the layer
			DrawCanvas.CurrentLayer.Shapes.Remove( eraseShape );
		}

		#endregion

		#region Fields

		private StylusPointCollection m_stylusPoints;
		private Brush m_internalPaintAttributes;
		private StrokeAttributes m_internalInkAttributes;

		private Brush m_cursorPaintAttributes;
		private StrokeAttributes m_cursorInkAttributes;

		#endregion
	}
}
