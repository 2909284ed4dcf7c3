namespace Galvolio.Controls.Editors
{
	/// <summary>
	/// Summary description for DrawCanvasMode.
	/// </summary>
	public enum DrawCanvasMode
	{
		Draw,
		Erase,
		Select
	}
}
