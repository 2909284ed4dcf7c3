namespace Galvolio.Controls.Helpers.Units
{
	/// <summary>
	/// Summary description for MeasurementsUnits.
	/// </summary>
	public enum MeasurementsUnits
	{
		Pixel,
		Point,
		Pica,
		Centimeter,
		Millimeter,
		Inch
	}
}
