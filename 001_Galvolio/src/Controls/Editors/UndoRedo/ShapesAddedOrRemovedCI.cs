using Galvolio.Data.Layers;
using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors.UndoRedo
{
    /// <summary>
    /// Records a shape put on a layer, a shape taken off it, or both at once (an erased shape and
    /// its uncut copy). Either shape may be null; the mode is the one the change was made in.
    /// </summary>
    internal class ShapesAddedOrRemovedCI : CommandItem
    {
        #region Fields
        private readonly BaseShape m_added;
        private readonly BaseShape m_removed;
        private readonly Layer m_layer;
        #endregion

        #region Constructors
        public ShapesAddedOrRemovedCI(CommandStack commandStack,
            DrawCanvasMode mode,
            BaseShape added,
            BaseShape removed,
            Layer layer)
            : base(commandStack)
        {
            m_added = added;
            m_removed = removed;
            m_layer = layer;
        }
        #endregion

        #region CommandItem Implementation
        /// <summary>
        /// Takes the added shape off the layer and puts the removed one back.
        /// </summary>
        public override void Undo()
        {
            if (m_added != null) m_layer.Shapes.Remove(m_added);
            if (m_removed != null) m_layer.Shapes.Add(m_removed);
        }

        public override void Redo()
        {
            if (m_removed != null) m_layer.Shapes.Remove(m_removed);
            if (m_added != null) m_layer.Shapes.Add(m_added);
        }

        public override bool Merge(CommandItem newitem)
        {
            return false;
        }
        #endregion
    }
}
