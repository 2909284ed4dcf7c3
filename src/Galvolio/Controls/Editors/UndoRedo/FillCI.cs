using System.Windows.Media;

namespace Galvolio.Controls.Editors.UndoRedo
{
    /// <summary>
    /// Command item to switch the selection background.
    /// </summary>
    internal class FillCI : CommandItem
    {
        readonly Brush m_newBrush;
        readonly Brush m_oldBrush;
        readonly DrawCanvas m_canvas;

        /// <summary>
        /// Initializes a new instance of the FillCI class.
        /// </summary>
        /// <param name="commandStack"> Command stack to register for. </param>
        /// <param name="canvas"> Canvas to change the selection background on. </param>
        /// <param name="newAttr"> Brush for painting the new selection background. </param>
        /// <param name="oldAttr"> Brush for painting the old selection background. </param>
        public FillCI(
            CommandStack commandStack, 
            DrawCanvas canvas, 
            Brush newAttr, 
            Brush oldAttr)
            : base(commandStack)
        {
            // Both brushes are kept as passed; changes made to a brush afterwards show up again on
            // undo or redo.
            m_newBrush = newAttr;
            m_oldBrush = oldAttr;
            m_canvas = canvas;
        }

        /// <summary>
        /// Switch the selection background to the old one.
        /// </summary>
        public override void Undo()
        {
            m_canvas.Fill = m_oldBrush;
        }

        /// <summary>
        /// Switch the selection background to the new one.
        /// </summary>
        public override void Redo()
        {
            m_canvas.Fill = m_newBrush;
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        public override bool Merge(CommandItem newitem)
        {
            // Returning false keeps every fill change as its own undo step.
            return false;
        }
    }
}
