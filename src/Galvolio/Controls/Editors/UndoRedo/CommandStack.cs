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
        private bool m_running;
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
        /// Merged into the newest item when that item accepts it, else pushed. An item that comes
        /// while an undo or redo runs is that change itself and is not recorded.
        /// </summary>
        public void Enqueue(CommandItem item)
        {
            if (m_running)
                return;
            if (!CanUndo || !m_undoStack.Peek().Merge(item))
                m_undoStack.Push(item);

            m_redoStack.Clear();
        }

        public void Undo()
        {
            CommandItem item = m_undoStack.Pop();
            m_redoStack.Push(item);
            m_running = true;
            item.Undo();
            m_running = false;
        }

        public void Redo()
        {
            CommandItem item = m_redoStack.Pop();
            m_undoStack.Push(item);
            m_running = true;
            item.Redo();
            m_running = false;
        }
        #endregion
    }
}
