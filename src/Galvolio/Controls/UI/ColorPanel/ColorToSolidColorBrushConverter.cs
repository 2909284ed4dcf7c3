/*
 * Converts between a Color and a SolidColorBrush in whichever direction targetType asks for, the
 * same way in Convert and ConvertBack. Asking for a Color takes the brush's Color; asking for a
 * SolidColorBrush wraps the color in a new brush on each call. Null input, or any other target
 * type, yields null. A value of the wrong type for the requested direction fails its cast.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace Galvolio.Controls.UI.ColorPanel
{
    public class ColorToSolidColorBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            else if (targetType == typeof(Color))
            {
                return ((SolidColorBrush)value).Color;
            }
            else if (targetType == typeof(SolidColorBrush))
            {
                return new SolidColorBrush((Color)value);
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            else if (targetType == typeof(Color))
            {
                return ((SolidColorBrush)value).Color;
            }
            else if (targetType == typeof(SolidColorBrush))
            {
                return new SolidColorBrush((Color)value);
            }

            return null;
        }
    }
}
