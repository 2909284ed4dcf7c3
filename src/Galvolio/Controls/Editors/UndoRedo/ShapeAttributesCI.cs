using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors.UndoRedo
{
    /// <summary>
    /// Command item to switch the canvas stroke attributes.
    /// </summary>
    internal class ShapeAttributesCI : CommandItem
    {
        readonly StrokeAttributes m_newAttributes;
        readonly StrokeAttributes m_oldAttributes;
        readonly DrawCanvas m_canvas;

        public ShapeAttributesCI(
            CommandStack commandStack,
            DrawCanvas canvas,
            StrokeAttributes newAttr,
            StrokeAttributes oldAttr)
            : base(commandStack)
        {
            m_newAttributes = newAttr;
            m_oldAttributes = oldAttr;
            m_canvas = canvas;
        }

        public override void Undo()
        {
            m_canvas.StrokeAttributes = m_oldAttributes;
        }

        public override void Redo()
        {
            m_canvas.StrokeAttributes = m_newAttributes;
        }

        public override bool Merge(CommandItem newitem)
        {
            return false;
        }
    }
}
