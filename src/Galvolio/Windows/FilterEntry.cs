namespace Galvolio.Windows
{
	/// <summary>
	/// One entry of a file dialog's filter: its name and the extension it lists ("*" for all).
	/// </summary>
	public class FilterEntry
	{
		private readonly string m_name;
		private readonly string m_extension;

		public FilterEntry( string name, string extension )
		{
			m_name = name;
			m_extension = extension;
		}

		/// <summary>
		/// The dialog's form: "Document Files (*.xaml)|*.xaml", or "All Files (*.*)|*.*" for "*".
		/// </summary>
		public override string ToString()
		{
			string pattern = "*." + m_extension.TrimStart( '.' );
			return string.Format( "{0} ({1})|{1}", m_name, pattern );
		}
	}
}
