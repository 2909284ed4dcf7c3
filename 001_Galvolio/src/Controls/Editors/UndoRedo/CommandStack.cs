using System.Collections.Generic;

namespace Galvolio.Controls.Editors.UndoRedo
{
    /// <summary>
    /// The undo and redo lists of a canvas. A new item clears the redo list.
    /// </summary>
    internal class CommandStack
    {
        #region Fields
        private readonly Stack<CommandItem> m_undoStack = new Stack<CommandItem>();
        private readonly Stack<CommandItem> m_redoStack = new Stack<CommandItem>();
        #endregion

        #region Properties
        public bool CanUndo
        {
            get { return m_undoStack.Count > 0; }
        }

        public bool CanRedo
        {
            get { return m_redoStack.Count > 0; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Merged into the newest item when that item accepts it, else pushed.
        /// </summary>
        public void Enqueue(CommandItem item)
        {
            if (!CanUndo || !m_undoStack.Peek().Merge(item))
                m_undoStack.Push(item);

            m_redoStack.Clear();
        }

        public void Undo()
        {
            CommandItem item = m_undoStack.Pop();
            m_redoStack.Push(item);
            item.Undo();
        }

        public void Redo()
        {
            CommandItem item = m_redoStack.Pop();
            m_undoStack.Push(item);
            item.Redo();
        }
        #endregion
    }
}
