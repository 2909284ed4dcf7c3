/*
 * Keeps Text and Value in step in the current culture, and each direction stops the other from
 * looping: ValueChanged writes Text only when the formatted number differs, and OnTextChanged
 * writes Value only on a successful parse.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Galvolio.Controls
{
    /// <summary>
    /// A text box for a number: Value and Text follow each other. Text that does not read as a
    /// number leaves Value as it was.
    /// </summary>
    public class ValueEditor : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double), typeof(ValueEditor),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ValueChanged));

        #region -- Properties --
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        #endregion

        #region -- Private Methods --
        private static void ValueChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            ValueEditor editor = (ValueEditor)dependencyObject;
            string text = ((double)e.NewValue).ToString(CultureInfo.CurrentCulture);
            // Typing "2" sets Value to 2, which formats back to "2", so Text is left alone and the
            // caret stays put.
            if (editor.Text != text)
                editor.Text = text;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            double value;
            // Float allows a sign, decimal point and exponent but no group separators, so "1,000"
            // in en-US fails; failed text such as "" or "-" keeps the last Value.
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out value))
                Value = value;
        }
        #endregion
    }
}
