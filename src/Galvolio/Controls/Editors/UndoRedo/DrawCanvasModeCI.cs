/*
 * Undo/redo entry for a change of the canvas editing mode: Undo writes the recorded old mode back
 * to the canvas, and Redo writes the new one. The constructor only stores the canvas and the two
 * modes; it does not change Mode itself.
 */
namespace Galvolio.Controls.Editors.UndoRedo
{
    // this class is supposed to be internal

    internal class DrawCanvasModeCI : CommandItem
    {
        #region Fields
        private readonly DrawCanvasMode m_newEditingMode;
        private readonly DrawCanvasMode m_oldEditingMode;
        private readonly Editors.DrawCanvas m_canvas;

        #endregion

        #region Constructors
        public DrawCanvasModeCI(CommandStack commandStack, 
            Editors.DrawCanvas canvas, 
            DrawCanvasMode newEditingMode, 
            DrawCanvasMode oldEditingMode
            )
            : base(commandStack)
        {
            m_newEditingMode = newEditingMode;
            m_oldEditingMode = oldEditingMode;
            m_canvas = canvas;
        }
        #endregion

        #region CommandItem Implementation
        public override void Undo()
        {
            m_canvas.Mode = m_oldEditingMode;
        }

        public override void Redo()
        {
            m_canvas.Mode = m_newEditingMode;
        }

        /// <summary>
        /// Always false, so consecutive mode changes stay separate entries on the stack.
        /// </summary>
        public override bool Merge(CommandItem newitem)
        {
            return false;
        }
        #endregion
    }
}
