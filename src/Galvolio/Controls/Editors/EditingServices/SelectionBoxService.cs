using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Galvolio.Controls.Editors.Adorners;
using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors.EditingServices
{
    /// <summary>
    /// This servie controls what happens when a user selects a graphic
    /// </summary>
    internal class SelectionBoxService : DrawCanvasEditModeService
    {
        #region Fields

        /// <summary>
        /// Null until OnActivate runs and cleared again by OnDeactivate, so the adorner calls below
        /// assume the service is active.
        /// </summary>
        AdornerLayer m_adornerLayer;
        /// <summary>
        /// Holds the points of the current gesture only; StylusInputEnd sets it to null, which
        /// StylusInputContinue checks for.
        /// </summary>
        StylusPointCollection m_stylusPoints;
        SelectionFeedbackAdorner m_SelectionFeedbackAdorner;
        SelectionBoxAdorner m_SelectionBoxAdorner;
        /// <summary>
        /// Set by StylusIsInAir from the handle under the pointer before a press, and read when the
        /// press begins to choose between a rubber-band selection and a transform.
        /// </summary>
        SelectionBoxHitResult m_selectionResult = SelectionBoxHitResult.None;
        /// <summary>
        /// Turned off while StylusInputEnd changes the selection itself, so OnSelectedShapesChanged
        /// does not tear down and rebuild the selection box partway through.
        /// </summary>
        bool m_listenToSelectionChanges = true;

        #endregion // Fields

        #region Constructors

        public SelectionBoxService(DrawCanvas canvas)
            : base(canvas)
        {
        }

        #endregion // Constructors

        #region Properties

        Point FirstPoint
        {
            // Throws if no gesture is in progress, because m_stylusPoints is null or empty then.
            get { return m_stylusPoints[0].ToPoint(); }
        }

        Point LastPoint
        {
            get { return m_stylusPoints[m_stylusPoints.Count - 1].ToPoint(); }
        }

        #endregion // Properties

        #region Protected methods

        protected override Cursor GetCurrentCursor()
        {
            // The arrow is only a default; StylusIsInAir replaces CachedCursor with a
            // handle-specific cursor.
            if (CachedCursor == null)
            {
                CachedCursor = Cursors.Arrow;
            }
            return CachedCursor;
        }

        protected override void OnActivate()
        {
            m_adornerLayer = AdornerLayer.GetAdornerLayer(this.DrawCanvas);

            // hook into selection changed events of the drawing layer
            this.DrawCanvas.CurrentLayer.SelectedShapes.ShapeCollectionChanged +=
                this.OnSelectedShapesChanged;

            // A selection may already exist when the service is activated, so its box is shown
            // straight away.
            if (this.DrawCanvas.CurrentLayer.SelectedShapes.Count > 0)
            {
                m_SelectionBoxAdorner = new SelectionBoxAdorner(this.DrawCanvas);
                m_adornerLayer.Add(m_SelectionBoxAdorner);
            }

            m_listenToSelectionChanges = true;
        }

        protected override void OnDeactivate()
        {
            // unhook from selection changed events of the drawing layer
            this.DrawCanvas.CurrentLayer.SelectedShapes.ShapeCollectionChanged -=
                this.OnSelectedShapesChanged;

            m_listenToSelectionChanges = false;

            if (m_SelectionBoxAdorner != null) 
                m_adornerLayer.Remove(m_SelectionBoxAdorner);
            // A gesture still under way, as when an undo changes the mode, takes its frame along.
            if (m_stylusPoints != null)
                m_adornerLayer.Remove(m_SelectionFeedbackAdorner);
            // Leaving this mode always drops the selection, so the next activation starts with no
            // box.
            this.DrawCanvas.CurrentLayer.SelectedShapes.Clear();

            m_SelectionBoxAdorner = null;
            m_adornerLayer = null;
        }

        protected override
        void StylusInputBegin(StylusPointCollection stylusPoints)
        {
            // A press away from any handle starts a new selection unless Shift is held, in which
            // case the new hits are added to the current selection.
            if (m_selectionResult == SelectionBoxHitResult.None
                && (Keyboard.Modifiers & ModifierKeys.Shift) <= 0)
            {
                if (m_SelectionBoxAdorner != null) 
                    m_adornerLayer.Remove(m_SelectionBoxAdorner);
                m_SelectionBoxAdorner = null;
                this.DrawCanvas.CurrentLayer.SelectedShapes.Clear();
            }

            // The initial capacity of 100 only reserves room for a typical drag; the collection
            // grows past it.
            m_stylusPoints = new StylusPointCollection(stylusPoints.Description, 100);
            m_stylusPoints.Add(stylusPoints);

            //Add a rectangle that provides visual feedback of the shape to be added
            m_SelectionFeedbackAdorner = new SelectionFeedbackAdorner(this.DrawCanvas);
            // Sets the bound box before the adorner is added to the layer, so its first render
            // does not use stale bounds.
            RefreshSelectionBound();

            m_adornerLayer.Add(m_SelectionFeedbackAdorner);
            DrawCanvas.InvalidateCursor(this);
        }

        /// <summary>
        /// Receive new stylus points.
        /// </summary>
        /// <param name="stylusPoints">New stylus points.</param>
        protected override 
        void StylusInputContinue(StylusPointCollection stylusPoints)
        {
            //Can happen if the mouse is clicked and then up in a place 
            //outside the interactive canvas without any mouse motion
            if(m_stylusPoints == null)
            {
                // Ends the gesture without committing, because no press was recorded for these
                // points.
                Commit(false);
            }
            else
            {
                m_stylusPoints.Add(stylusPoints);
                RefreshSelectionBound();
            }
        }

        protected override void StylusInputEnd(bool commit)
        {
            try
            {
                m_listenToSelectionChanges = false;

                if (commit && m_stylusPoints != null)
                {
                    // Computes the final frame from every point, including the last batch, before
                    // the feedback adorner is removed.
                    Rect refreshedBoundBox = RefreshSelectionBound();
                    m_adornerLayer.Remove(m_SelectionFeedbackAdorner);

                    // When no handle was hit, the dragged rectangle selects every shape it hits.
                    if (m_selectionResult == SelectionBoxHitResult.None)
                    {
                        // if selection rect did not hit a selection box handle, cause a selection
                        ShapeCollection hitTestCollection =
                            DrawCanvas.CurrentLayer.Shapes.HitTest(refreshedBoundBox);
                        // Adds to any existing selection; a press without Shift has already
                        // cleared it in StylusInputBegin.
                        this.DrawCanvas.CurrentLayer.SelectedShapes.Add(hitTestCollection);

                        if (this.DrawCanvas.CurrentLayer.SelectedShapes.Count > 0)
                        {
                            if (m_SelectionBoxAdorner == null)
                            {
                                m_SelectionBoxAdorner =
                                    new SelectionBoxAdorner(this.DrawCanvas);
                                m_adornerLayer.Add(m_SelectionBoxAdorner);
                            }
                            else
                                m_SelectionBoxAdorner.InvalidateVisual();
                        }
                    }
                    else
                    {
                        // otherwise, perform the required transformaion
                        Matrix transform = CalculateTransform();
                        ShapeCollection shapes =
                            this.DrawCanvas.CurrentLayer.SelectedShapes;
                        // Applies the matrix to the selected shapes directly; rotate and skew
                        // matrices are not related to the feedback frame.
                        shapes.Transform(transform);
                        this.DrawCanvas.InvalidateArrange();
                    }
                }
                // A gesture that ends without a commit takes its feedback frame away unapplied.
                else if (m_stylusPoints != null)
                    m_adornerLayer.Remove(m_SelectionFeedbackAdorner);
            }
            finally
            {
                // Runs even if hit-testing or the transform throws, so that change listening and
                // the gesture state are always restored.
                m_listenToSelectionChanges = true;
                m_stylusPoints = null;
                DrawCanvas.InvalidateCursor(this);
            }
        }

        public override void StylusIsInAir(StylusPointCollection stylusPoints)
        {
            base.StylusIsInAir(stylusPoints);

            // if there are no selected shapes then do nothing
            if(this.DrawCanvas.CurrentLayer == null)
                return;

            ShapeCollection scs =
                this.DrawCanvas.CurrentLayer.SelectedShapes;
            // Handle hit-testing needs the box adorner; without it no handle is under the pointer,
            // so the next press starts a rubber band.
            bool noSelections = (scs.Count <= 0 || m_SelectionBoxAdorner == null);

            if (noSelections)
            {
                m_selectionResult = SelectionBoxHitResult.None;
                return;
            }

            // perform hit-test on selection box adorner
            Point hitPoint = stylusPoints[0].ToPoint();
            SelectionBoxHitResult hitTestResult =
                m_SelectionBoxAdorner.SelectionHandleHitTest(hitPoint);

            // select cursor based on hit-test result
            switch (hitTestResult)
            {
                // The hit result is stored here so StylusInputBegin can tell which handle the next
                // press began on.
                case SelectionBoxHitResult.None:
                    m_selectionResult = SelectionBoxHitResult.None;
                    CachedCursor = Cursors.Arrow;
                    break;
                case SelectionBoxHitResult.TopLeft:
                    m_selectionResult = SelectionBoxHitResult.TopLeft;
                    CachedCursor = Cursors.SizeNWSE;
                    break;
                case SelectionBoxHitResult.Top:
                    m_selectionResult = SelectionBoxHitResult.Top;
                    CachedCursor = Cursors.SizeNS;
                    break;
                case SelectionBoxHitResult.TopRight:
                    m_selectionResult = SelectionBoxHitResult.TopRight;
                    CachedCursor = Cursors.SizeNESW;
                    break;
                case SelectionBoxHitResult.Right:
                    m_selectionResult = SelectionBoxHitResult.Right;
                    CachedCursor = Cursors.SizeWE;
                    break;
                case SelectionBoxHitResult.BottomRight:
                    m_selectionResult = SelectionBoxHitResult.BottomRight;
                    CachedCursor = Cursors.SizeNWSE;
                    break;
                case SelectionBoxHitResult.Bottom:
                    m_selectionResult = SelectionBoxHitResult.Bottom;
                    CachedCursor = Cursors.SizeNS;
                    break;
                case SelectionBoxHitResult.BottomLeft:
                    m_selectionResult = SelectionBoxHitResult.BottomLeft;
                    CachedCursor = Cursors.SizeNESW;
                    break;
                case SelectionBoxHitResult.Left:
                    m_selectionResult = SelectionBoxHitResult.Left;
                    CachedCursor = Cursors.SizeWE;
                    break;
                case SelectionBoxHitResult.Selection:
                    m_selectionResult = SelectionBoxHitResult.Selection;
                    CachedCursor = Cursors.SizeAll;
                    break;
                case SelectionBoxHitResult.Rotate:
                    m_selectionResult = SelectionBoxHitResult.Rotate;
                    CachedCursor = Cursors.Hand;
                    break;
                case SelectionBoxHitResult.SkewX:
                    m_selectionResult = SelectionBoxHitResult.SkewX;
                    CachedCursor = Cursors.Hand;
                    break;
                case SelectionBoxHitResult.SkewY:
                    m_selectionResult = SelectionBoxHitResult.SkewY;
                    CachedCursor = Cursors.Hand;
                    break;
                default:
                    break;
            }
            this.DrawCanvas.InvalidateCursor(this);
        }

        #endregion // Protected methods

        #region Private methods

        /// <summary>
        /// Returns a Matrix that maps one Rect onto another.
        /// </summary>
        /// <param name="target">The Rect that is to be target of the mapping.</param>
        /// <param name="source">The Rect that is to be source of the mapping.</param>
        /// <returns>The matrix result of the maping.</returns>
        private static Matrix MapRectToRect(Rect target, Rect source)
        {
            // Maps source onto target per axis. For example, source (10,10,20,20) and target
            // (0,0,40,40) give scale 2 and offset 0 - 2*10 = -20. A zero-width or zero-height
            // source gives an infinite or NaN scale.
            double scaleRatioX = target.Width / source.Width;
            double newOffsetX = target.Left - (scaleRatioX * source.Left);

            double scaleRatioY = target.Height / source.Height;
            double newOffsetY = target.Top - (scaleRatioY * source.Top);

            return new Matrix(scaleRatioX, 0, 0, scaleRatioY, newOffsetX, newOffsetY);
        }

        private Matrix CalculateTransform()
        {
            Rect selectionBounds =
                this.DrawCanvas.CurrentLayer.SelectedShapes.GetBounds();
            Rect feedbackRect = CalculateFeedbackFrame();
            Matrix transformMatrix = Matrix.Identity;

            double midX =
                feedbackRect.Left + (feedbackRect.Width) / 2.0;
            double midY =
                feedbackRect.Top + (feedbackRect.Height) / 2.0;

            // The rotation angle is measured from the frame centre to the current point, with
            // straight up as 0 degrees. A point directly to the right (dX>0, dY=0) gives 90.
            if (m_selectionResult == SelectionBoxHitResult.Rotate)
            {
                // figure out the difference between last and original vector
                double dX = LastPoint.X - midX; // opp
                double dY = LastPoint.Y - midY; // adj

                // calculate the angel
                double angle = 0;

                // Skipping the division when dY is zero avoids dividing by zero; a point level
                // with the centre then gives 90 or -90 from its side.
                if (dY.Equals(0) == false)
                {
                    double tan = dX / dY;
                    angle = System.Math.Atan(tan);
                    angle = angle * 180 / System.Math.PI;

                    // Atan only covers -90..90 degrees, so points below the centre are folded into
                    // the 90..180 range.
                    if (dY > 0)
                    {
                        angle = 180 - System.Math.Abs(angle);
                    }

                    // The sign comes from the horizontal side alone: left of the centre is
                    // negative and right is positive.
                    if (dX < 0)
                    {
                        angle = -System.Math.Abs(angle);
                    }
                    else
                    {
                        angle = System.Math.Abs(angle);
                    }
                }
                else
                    angle = System.Math.Sign(dX) * 90;

                transformMatrix.RotateAt(angle,
                    midX, midY);
            }
            else if (m_selectionResult == SelectionBoxHitResult.SkewX)
            {
                // figure out the difference between last and original vector
                double dX = LastPoint.X - FirstPoint.X; // opp
                double dY = LastPoint.Y - FirstPoint.Y; // adj

                // calculate the angeles
                double angle = 0;

                // The skew angle comes from the drag vector. For example, a drag of (10,10) gives
                // atan(1), which is 45 degrees.
                if (dY.Equals(0) == false)
                {
                    double tan = dX / dY;
                    angle = System.Math.Atan(tan);
                    angle = angle * 180 / System.Math.PI;
                }

                transformMatrix.Skew(angle, 0);
            }
            else if (m_selectionResult == SelectionBoxHitResult.SkewY)
            {
                // figure out the difference between last and original vector
                double dX = LastPoint.X - FirstPoint.X; // opp
                double dY = LastPoint.Y - FirstPoint.Y; // adj

                // calculate the angeles
                double angle = 0;

                if (dY.Equals(0) == false)
                {
                    double tan = dX / dY;
                    angle = System.Math.Atan(tan);
                    angle = angle * 180 / System.Math.PI;
                }

                transformMatrix.Skew(0, angle);
            }
            else
            {
                // Moves and handle resizes are expressed as a mapping from the current bounds onto
                // the dragged frame.
                transformMatrix =
                    MapRectToRect(feedbackRect, selectionBounds);
            }

            return transformMatrix;
        }

        /// <summary>
        /// Calculates the selection frame of the selected shape take manipulation
        /// into account.
        /// </summary>
        /// <returns>The newly calculated selection rectangle.</returns>
        private Rect CalculateFeedbackFrame()
        {
            Rect selectionBounds =
                this.DrawCanvas.CurrentLayer.SelectedShapes.GetBounds();
            Vector distanceMoved = LastPoint - FirstPoint;

            // Rotate and skew keep the current bounds, and CalculateTransform supplies the matrix
            // for them instead.
            switch (m_selectionResult)
            {
                case SelectionBoxHitResult.Rotate:
                case SelectionBoxHitResult.SkewX:
                case SelectionBoxHitResult.SkewY:
                    break;
                case SelectionBoxHitResult.None:
                    // Rubber-band selection uses the normalized rectangle between the press point
                    // and the current point.
                    selectionBounds = new Rect(FirstPoint, LastPoint);
                    break;
                // A handle moves its corner or edge by the drag and the opposite one stays; the
                // frame is built from the two, so a drag past the opposite edge spans to the
                // pointer on that side instead of giving a negative size.
                case SelectionBoxHitResult.TopLeft:
                    selectionBounds = new Rect(selectionBounds.TopLeft + distanceMoved, selectionBounds.BottomRight);
                    break;
                case SelectionBoxHitResult.Top:
                    selectionBounds = new Rect(new Point(selectionBounds.Left, selectionBounds.Top + distanceMoved.Y), selectionBounds.BottomRight);
                    break;
                case SelectionBoxHitResult.TopRight:
                    selectionBounds = new Rect(selectionBounds.TopRight + distanceMoved, selectionBounds.BottomLeft);
                    break;
                case SelectionBoxHitResult.Right:
                    selectionBounds = new Rect(selectionBounds.TopLeft, new Point(selectionBounds.Right + distanceMoved.X, selectionBounds.Bottom));
                    break;
                case SelectionBoxHitResult.BottomRight:
                    selectionBounds = new Rect(selectionBounds.TopLeft, selectionBounds.BottomRight + distanceMoved);
                    break;
                case SelectionBoxHitResult.Bottom:
                    selectionBounds = new Rect(selectionBounds.TopLeft, new Point(selectionBounds.Right, selectionBounds.Bottom + distanceMoved.Y));
                    break;
                case SelectionBoxHitResult.BottomLeft:
                    selectionBounds = new Rect(selectionBounds.BottomLeft + distanceMoved, selectionBounds.TopRight);
                    break;
                case SelectionBoxHitResult.Left:
                    selectionBounds = new Rect(new Point(selectionBounds.Left + distanceMoved.X, selectionBounds.Top), selectionBounds.BottomRight);
                    break;
                case SelectionBoxHitResult.Selection:
                    selectionBounds.Offset(distanceMoved);
                    break;
                default:
                    break;
            }

            return selectionBounds;
        }

        /// <summary>
        /// Recalculates the bound of the selection as the user is manipulating it
        /// </summary>
        /// <returns>The refreshed selection rectangle.</returns>
        private Rect RefreshSelectionBound()
        {
            m_SelectionFeedbackAdorner.BoundBox = CalculateFeedbackFrame();

            // The matrix is set only for rotate and skew; in other modes the adorner keeps
            // whatever Matrix it already has.
            if (m_selectionResult == SelectionBoxHitResult.Rotate ||
                m_selectionResult == SelectionBoxHitResult.SkewX ||
                m_selectionResult == SelectionBoxHitResult.SkewY)
            {
                m_SelectionFeedbackAdorner.Matrix = CalculateTransform();
            }

            m_SelectionFeedbackAdorner.InvalidateVisual();
            return m_SelectionFeedbackAdorner.BoundBox;
        }

        private void OnSelectedShapesChanged(object sender, ShapeCollectionChangedEventArgs e)
        {
            if (!m_listenToSelectionChanges)
                return;

            // Any outside change to the selection rebuilds the box adorner from scratch.
            if (m_SelectionBoxAdorner != null)
            {
                m_adornerLayer.Remove(m_SelectionBoxAdorner);
                m_SelectionBoxAdorner = null;
            }

            if (this.DrawCanvas.CurrentLayer.SelectedShapes.Count > 0)
            {
                if (m_SelectionBoxAdorner == null)
                {
                    m_SelectionBoxAdorner = new SelectionBoxAdorner(this.DrawCanvas);
                    m_adornerLayer.Add(m_SelectionBoxAdorner);
                }
                else
                    m_SelectionBoxAdorner.InvalidateVisual();
            }
        }
        #endregion // Private methods
    }
}
