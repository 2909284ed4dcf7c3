namespace Galvolio.Controls.UI.ColorPanel
{
	/// <summary>
	/// Summary description for GridModeType.
	/// </summary>
	public enum GridModeType
	{
		List,
		Grid
	}
}
