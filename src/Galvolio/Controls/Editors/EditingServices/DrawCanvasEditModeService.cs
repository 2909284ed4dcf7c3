/*
 * Base class for the edit modes of a DrawCanvas. A caller activates the mode, feeds it stylus
 * points through AddStylusPoints, ends input with Commit and then deactivates it, while subclasses
 * override the protected hooks to act at each step. The canvas's UserIsDrawing flag is the shared
 * state: it decides whether a point batch begins or continues a stroke, and whether Commit ends
 * stylus input or takes the no-input path. The cursor the mode reports comes from GetCurrentCursor
 * and is kept in a cache that Deactivate clears.
 */
using System.Windows.Input;
using System.Diagnostics.CodeAnalysis;
using System;
using System.Windows.Media;

namespace Galvolio.Controls.Editors.EditingServices
{
    internal class DrawCanvasEditModeService
    {
        #region Constructor

        /// <summary>
        /// Throws ArgumentNullException for a null canvas, so DrawCanvas is never null in the
        /// members below.
        /// </summary>
        public DrawCanvasEditModeService(DrawCanvas canvas)
        {
            if (canvas == null)
                throw new ArgumentNullException("canvas");

            this.m_drawCanvas = canvas;
        }

        #endregion

        #region Cursor

        [SuppressMessage(EditorSuppressions.SourceCategory, EditorSuppressions.SourceFxCop.MemberNaming,
                       MessageId = EditorSuppressions.SourceFxCop.Id.PropertyNameCannotBeEqualToTypeName,
                       Justification = "Cursor is specific to WPF"),

        SuppressMessage(EditorSuppressions.SourceCategory, EditorSuppressions.SourceFxCop.Performance,
                       MessageId = EditorSuppressions.SourceFxCop.Id.ReviseToCalculateIfMemberNotCalledFrequently,
                       Justification = "Its a performance enhancment, if the CachedCursor will be changed to null, the next " +
                                       "call for Cursor will call GetCurrentCursor"),
        
        SuppressMessage(EditorSuppressions.SourceCategory, EditorSuppressions.SourceFxCop.Performance,
                       MessageId = EditorSuppressions.SourceFxCop.Id.DoNotCallPropertiesThatCloneValuesInLoops,
                       Justification = "GetCurrentCursor() is called only if the returned value from" +
                                        "base.Cursor is different")]
        public Cursor Cursor
        {
            // Fills the cache from GetCurrentCursor when it is empty; because Deactivate clears
            // it, the first read after a new activation asks the subclass again.
            get
            {
                if (CachedCursor == null || CachedCursor == GetCurrentCursor())
                    CachedCursor = GetCurrentCursor();

                return CachedCursor;
            }
        }

        #endregion

        #region Protected Properties

        protected DrawCanvas DrawCanvas
        {
            get { return m_drawCanvas; }
        }

        protected Cursor CachedCursor
        {
            get { return m_cachedCursor; }
            set { m_cachedCursor = value; }
        }
        #endregion

        #region Public Methods

        public void Activate()
        {
            OnActivate();
        }

        public void Commit(bool commit)
        {
            OnCommit(commit);
        }

        public void Deactivate()
        {
            OnDeactivate();
            // Cleared after OnDeactivate runs, so a read of Cursor inside that hook cannot leave a
            // cached value for the next activation.
            m_cachedCursor = null;
        }
        
        public virtual void StylusIsInAir(StylusPointCollection stylusPoints)
        {
             
        }

        /// <summary>
        /// The first batch after the canvas stops drawing sets UserIsDrawing and goes to
        /// StylusInputBegin. Every later batch goes to StylusInputContinue until Commit clears the
        /// flag.
        /// </summary>
        public void AddStylusPoints(StylusPointCollection stylusPoints)
        {
            if (!DrawCanvas.UserIsDrawing)
            {
                // Set before StylusInputBegin runs, so a hook that checks the flag already sees a
                // stroke in progress.
                DrawCanvas.UserIsDrawing = true;
                StylusInputBegin(stylusPoints);
            }
            else
            {
                StylusInputContinue(stylusPoints);
            }
        }
        
        #endregion

        #region Protected Methods
        protected virtual void OnActivate() { }

        /// <summary>
        /// With a stroke in progress, the flag is cleared before StylusInputEnd, so points that
        /// arrive afterwards start a new stroke. With no stroke, the call goes to
        /// OnCommitWithoutStylusInput. The commit argument is passed unchanged to either hook.
        /// </summary>
        protected void OnCommit(bool commit)
        {
            if (DrawCanvas.UserIsDrawing)
            {
                DrawCanvas.UserIsDrawing = false;
                StylusInputEnd(commit);
            }
            else
            {
                OnCommitWithoutStylusInput(commit);
            }
                

        }

        protected virtual void OnCommitWithoutStylusInput(bool commit)
        {

        }

        protected  virtual void OnDeactivate() { }

        protected virtual void StylusInputBegin(StylusPointCollection stylusPoints) { }

        protected virtual void StylusInputContinue(StylusPointCollection stylusPoints) { }

        protected virtual void StylusInputEnd(bool commit) { }
        
        /// <summary>
        /// Default cursor for modes that do not override it.
        /// </summary>
        protected virtual Cursor GetCurrentCursor() { return Cursors.Arrow; }

        /// <summary>
        /// WPF matrices act on row vectors, so this product applies the canvas's layout transform
        /// first and its render transform second; swapping the operands would change the result
        /// whenever both transforms are set.
        /// </summary>
        protected Matrix GetElementTransformMatrix()
        {           
            Transform layoutTransform = DrawCanvas.LayoutTransform;
            Transform renderTransform = DrawCanvas.RenderTransform;

            return layoutTransform.Value * renderTransform.Value;
        }
        
        #endregion

        #region Private Members

        private Cursor m_cachedCursor = null;
        private readonly DrawCanvas m_drawCanvas;

        #endregion
    }
}
