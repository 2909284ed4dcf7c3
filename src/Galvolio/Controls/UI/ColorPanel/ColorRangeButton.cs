using System.Windows;
using System.Windows.Controls;

namespace Galvolio.Controls.UI.ColorPanel
{
    /// <summary>
    /// Represents a swatch button of the color range in the color selector.
    /// </summary>
    public class ColorRangeButton : Button
    {
        /// <summary>
        /// Initializes static members of the ColorRangeButton class.
        /// </summary>
        static ColorRangeButton()
        {
            // Makes WPF look up the theme style keyed by ColorRangeButton instead of the Button
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ColorRangeButton),
                new FrameworkPropertyMetadata(typeof(ColorRangeButton)));
        }

            /// <summary>
        /// Initializes a new instance of the ColorRangeButton class.
        /// </summary>
        public ColorRangeButton()
        {
        }
    }
}
