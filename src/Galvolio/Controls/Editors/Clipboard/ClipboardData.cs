using System.Windows;

namespace Galvolio.Controls.Editors.Clipboard
{
    /// <summary>
    /// One clipboard format: writes shapes to a data object and tells whether it can read one.
    /// </summary>
    internal abstract class ClipboardData
    {
        public abstract bool CanPaste(IDataObject dataObject);

        public abstract void Copy(IDataObject dataObject);
    }
}
