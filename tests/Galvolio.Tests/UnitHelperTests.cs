/*
 * Checks UnitHelper.ConvertPixels both ways: false turns pixels into the given unit at the given
 * dpi, and true turns a value in that unit back into pixels.
 */
using Galvolio.Controls.Helpers.Units;
using Xunit;

namespace Galvolio.Tests
{
    public class UnitHelperTests
    {
        /// <summary>
        /// 192 pixels at 96 dpi are two inches in every unit.
        /// </summary>
        [Theory]
        [InlineData((int)MeasurementsUnits.Point, 144)]
        [InlineData((int)MeasurementsUnits.Pica, 12)]
        [InlineData((int)MeasurementsUnits.Centimeter, 5.08)]
        [InlineData((int)MeasurementsUnits.Millimeter, 50.8)]
        [InlineData((int)MeasurementsUnits.Inch, 2)]
        [InlineData((int)MeasurementsUnits.Pixel, 192)]
        public void ConvertPixels_TurnsPixelsIntoUnitsAndBack(int units, double twoInches)
        {
            // Nine decimal digits of precision absorb rounding in factors such as 2.54 centimetres
            // per inch.
            Assert.Equal(twoInches, UnitHelper.ConvertPixels((MeasurementsUnits)units, 96, 192, false), 9);
            Assert.Equal(192, UnitHelper.ConvertPixels((MeasurementsUnits)units, 96, twoInches, true), 9);
        }

        [Fact]
        public void ConvertPixels_FollowsTheDpi()
        {
            // At 300 dpi one inch is 300 pixels, so the dpi argument, not a fixed 96, sets the
            // result.
            Assert.Equal(300, UnitHelper.ConvertPixels(MeasurementsUnits.Inch, 300, 1, true), 9);
            Assert.Equal(1, UnitHelper.ConvertPixels(MeasurementsUnits.Inch, 300, 300, false), 9);
        }
    }
}
