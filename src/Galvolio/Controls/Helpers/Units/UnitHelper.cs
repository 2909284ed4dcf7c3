namespace Galvolio.Controls.Helpers.Units
{
	/// <summary>
	/// Converts lengths between pixels and the other measurement units.
	/// </summary>
	public static class UnitHelper
	{
		/// <summary>
		/// With toPixels a value in units becomes pixels at dpi; without, pixels become units.
		/// Pixel leaves the value as it is.
		/// </summary>
		public static double ConvertPixels( MeasurementsUnits units, double dpi, double value, bool toPixels )
		{
			double unitsPerInch;
			switch ( units )
			{
				case MeasurementsUnits.Point:
					unitsPerInch = 72;
					break;
				case MeasurementsUnits.Pica:
					unitsPerInch = 6;
					break;
				case MeasurementsUnits.Centimeter:
					unitsPerInch = 2.54;
					break;
				case MeasurementsUnits.Millimeter:
					unitsPerInch = 25.4;
					break;
				case MeasurementsUnits.Inch:
					unitsPerInch = 1;
					break;
				default:
					return value;
			}

			return toPixels ? value / unitsPerInch * dpi : value * unitsPerInch / dpi;
		}
	}
}
