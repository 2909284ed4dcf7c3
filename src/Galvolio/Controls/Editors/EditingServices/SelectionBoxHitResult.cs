namespace Galvolio.Controls.Editors.EditingServices
{
	/// <summary>
	/// Summary description for SelectionBoxHitResult.
	/// </summary>
	internal enum SelectionBoxHitResult
	{
		/// <summary>
		/// None means the point hit neither the selection nor any handle.
		/// </summary>
		None,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		BottomLeft,
		Left,
		Selection,
		Rotate,
		SkewX,
		SkewY
	}
}
