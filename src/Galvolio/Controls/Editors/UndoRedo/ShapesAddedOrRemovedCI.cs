using Galvolio.Data.Layers;
using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors.UndoRedo
{
    /// <summary>
    /// Records a shape put on a layer, a shape taken off it, or both at once (the cut copy that
    /// took an erased shape's place). Either shape may be null; the mode is the one the change was
    /// made in.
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
            Exchange(m_added, m_removed);
        }

        public override void Redo()
        {
            Exchange(m_removed, m_added);
        }

        public override bool Merge(CommandItem newitem)
        {
            return false;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Takes one shape off the layer and puts the other on: in its place when both are given
        /// and the first is on the layer, else at the end.
        /// </summary>
        private void Exchange(BaseShape takeOff, BaseShape putOn)
        {
            int index = takeOff != null && putOn != null ? m_layer.Shapes.IndexOf(takeOff) : -1;
            if (index >= 0)
            {
                m_layer.Shapes[index] = putOn;
                return;
            }
            if (takeOff != null) m_layer.Shapes.Remove(takeOff);
            if (putOn != null) m_layer.Shapes.Add(putOn);
        }
        #endregion
    }
}
