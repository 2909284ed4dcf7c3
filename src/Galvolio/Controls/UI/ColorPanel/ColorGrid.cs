/*
 * A ListBox of colors with a GridMode property, plus a converter between bool and GridModeType for
 * binding that property. When GridMode changes, a flag is set; the next arrange pass scrolls the
 * selected item into view and clears the flag. The selection is reset to the first item on
 * construction and each time ItemsSource changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace Galvolio.Controls.UI.ColorPanel
{
    public class ColorGrid : ListBox
    {
        #region public static readonly DependencyProperty GridModeProperty

        public static readonly DependencyProperty GridModeProperty = 
            DependencyProperty.Register(
            "GridMode", typeof(GridModeType), typeof(ColorGrid),
            new PropertyMetadata(GridModeType.List, OnGridModeChanged));

        /// <summary>
        /// Only records the change. The scroll waits for ArrangeOverride, when the layout for the
        /// new mode is being arranged.
        /// </summary>
        private static void OnGridModeChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            ((ColorGrid)d).m_gridModeJustChanged = true;
        }

        #endregion

        #region .ctor

        public ColorGrid()
        {
            SelectedIndex = 0;
        }

        #endregion

        #region colorGridModeProperty

        public GridModeType GridMode
        {
            get { return (GridModeType)GetValue(GridModeProperty); }
            set { SetValue(GridModeProperty, value); }
        }

        #endregion

        /// <summary>
        /// A new item source starts with its first item selected.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            SelectedIndex = 0;
        }

        /// <summary>
        /// Points the default style key at this type, so the control uses its own theme style
        /// instead of the ListBox style.
        /// </summary>
        static ColorGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorGrid),
             new FrameworkPropertyMetadata(typeof(ColorGrid)));

        }

        #region protected override Size ArrangeOverride(Size arrangeBounds)

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (m_gridModeJustChanged)
            {
                ScrollIntoView(SelectedItem);
                m_gridModeJustChanged = false;
            }

            return base.ArrangeOverride(arrangeBounds);
        }

        #endregion

        bool m_gridModeJustChanged = false;
    }

    /// <summary>
    /// The direction is chosen by targetType rather than by which method is called, so Convert and
    /// ConvertBack behave the same. true maps to Grid and false to List; Grid maps to true and List
    /// to false. Null input, or any other target type, gives null.
    /// </summary>
    public class BooleanToGridModeConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            else if (targetType == typeof(GridModeType))
            {
                // For example, Convert(true, typeof(GridModeType), null, culture) returns
                // GridModeType.Grid.
                return ((bool)value == true ? GridModeType.Grid : GridModeType.List);
            }
            else if (targetType == typeof(bool))
            {
                return ((GridModeType)value == GridModeType.Grid ? true : false);
            }

            return null;
            
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
                return null;
            else if (targetType == typeof(GridModeType))
            {
                return ((bool)value == true ? GridModeType.Grid : GridModeType.List);
            }
            else if (targetType == typeof(bool))
            {
                return ((GridModeType)value == GridModeType.Grid ? true : false);
            }

            return null;
        }

        #endregion
    }
}
