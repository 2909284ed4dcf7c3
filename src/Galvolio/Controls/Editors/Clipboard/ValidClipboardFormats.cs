namespace Galvolio.Controls.Editors.Clipboard
{
	/// <summary>
	/// Summary description for ValidClipboardFormats.
	/// </summary>
	public enum ValidClipboardFormats
	{
		/// <summary>
		/// Values count up by one, so they are not bit flags and cannot be combined.
		/// </summary>
		None = 0x00,
		GalvolioSerializedFormat = 0x01,
		Text = 0x02,
		Xaml = 0x03,
		Image = 0x04
	}
}
