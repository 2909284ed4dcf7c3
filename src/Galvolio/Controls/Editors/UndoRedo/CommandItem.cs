namespace Galvolio.Controls.Editors.UndoRedo
{
    /// <summary>
    /// One undoable step on a command stack.
    /// </summary>
    internal abstract class CommandItem
    {
        #region Fields
        protected readonly CommandStack m_commandStack;
        #endregion

        #region Constructors
        protected CommandItem(CommandStack commandStack)
        {
            m_commandStack = commandStack;
        }
        #endregion

        #region Abstract Methods
        public abstract void Undo();

        public abstract void Redo();

        /// <summary>
        /// Folds a newer item into this one; true when it did, so the newer item is not pushed.
        /// </summary>
        public abstract bool Merge(CommandItem newitem);
        #endregion
    }
}
