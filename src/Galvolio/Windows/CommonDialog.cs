/*
 * Wraps the platform open and save file dialogs: callers set the directory, filter, title and
 * default extension, call ShowOpen or ShowSave, then read FileName. Both share Show, which copies
 * these settings onto a fresh dialog each time.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace Galvolio.Windows
{
	/// <summary>
	/// The open and save file dialogs. FileName holds the chosen file, or stays empty when the
	/// user cancels.
	/// </summary>
	public class CommonDialog
	{
		#region Fields

		private readonly List<FilterEntry> m_filter = new List<FilterEntry>();

		#endregion

		#region Properties

		public string InitialDirectory { get; set; }

		public List<FilterEntry> Filter
		{
			get { return m_filter; }
		}

		public string Title { get; set; }

		public string DefaultExtension { get; set; }

		public string FileName { get; private set; }

		#endregion

		#region Methods

		public void ShowOpen()
		{
			Show( new OpenFileDialog() );
		}

		public void ShowSave()
		{
			Show( new SaveFileDialog() );
		}

		private void Show( FileDialog dialog )
		{
			dialog.InitialDirectory = InitialDirectory;
			// Each entry's ToString gives its "name|pattern" pair; joined with "|" this becomes
			// the dialog's filter string, and an empty list gives an empty filter.
			dialog.Filter = string.Join( "|", m_filter );
			dialog.Title = Title;
			dialog.DefaultExt = DefaultExtension;

			// ShowDialog returns a nullable bool, so both false and null count as cancel and reset
			// FileName to empty rather than keeping an earlier choice.
			FileName = dialog.ShowDialog() == true ? dialog.FileName : string.Empty;
		}

		#endregion
	}
}
