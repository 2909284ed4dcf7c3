/*
 * A control that shows a base color together with nine brushes derived from it, and records which
 * brush the user picks. Assigning BaseColor, and construction with the default black, runs
 * CalculateRange. That method fills Color90 through Color10 using ColorUtilities.SetBrightness
 * with factors from 0.9 down to 0.1, then redraws. The ColorSelected routed command, bound in the
 * constructor, can always execute and copies a SolidColorBrush parameter into SelectedColor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace Galvolio.Controls.UI.ColorPanel
{
    public class ColorRange : Control
    {
        #region dependency properties

        /// <summary>
        /// Set by the ColorSelected handler or directly by a caller; no callback reacts to it.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(SolidColorBrush), typeof(ColorRange));


        /// <summary>
        /// Defaults to black. Its change callback recomputes the derived brushes from the new
        /// value.
        /// </summary>
        public static readonly DependencyProperty BaseColorProperty =
            DependencyProperty.Register("BaseColor", typeof(SolidColorBrush), typeof(ColorRange), new PropertyMetadata(Brushes.Black, BaseColorChanged));


        /// <summary>
        /// Color90 through Color10 hold the derived brushes and have no callbacks. CalculateRange
        /// overwrites all of them whenever the base color changes to a non-null brush.
        /// </summary>
        public static readonly DependencyProperty Color90Property =
            DependencyProperty.Register("Color90", typeof(SolidColorBrush), typeof(ColorRange));

        public static readonly DependencyProperty Color80Property =
            DependencyProperty.Register("Color80", typeof(SolidColorBrush), typeof(ColorRange));

        public static readonly DependencyProperty Color70Property =
            DependencyProperty.Register("Color70", typeof(SolidColorBrush), typeof(ColorRange));

        public static readonly DependencyProperty Color60Property =
            DependencyProperty.Register("Color60", typeof(SolidColorBrush), typeof(ColorRange));

        public static readonly DependencyProperty Color50Property =
            DependencyProperty.Register("Color50", typeof(SolidColorBrush), typeof(ColorRange));

        public static readonly DependencyProperty Color40Property =
            DependencyProperty.Register("Color40", typeof(SolidColorBrush), typeof(ColorRange));
        
        public static readonly DependencyProperty Color30Property =
            DependencyProperty.Register("Color30", typeof(SolidColorBrush), typeof(ColorRange));
        
        public static readonly DependencyProperty Color20Property =
            DependencyProperty.Register("Color20", typeof(SolidColorBrush), typeof(ColorRange));
        
        public static readonly DependencyProperty Color10Property =
            DependencyProperty.Register("Color10", typeof(SolidColorBrush), typeof(ColorRange)); 

        #endregion

        #region commands

        /// <summary>
        /// The command is handled by this control's own binding. It reaches the handler only when
        /// raised on this control or on an element inside it.
        /// </summary>
        public static readonly RoutedCommand ColorSelected = new RoutedCommand("ColorSelected", typeof(ColorRange));

        #endregion

        #region .ctor and .cctor

        /// <summary>
        /// The range is computed here because the default BaseColor never triggers the change
        /// callback. Without this call, the derived brushes would stay unset until BaseColor is
        /// first assigned.
        /// </summary>
        public ColorRange()
        {
            this.CommandBindings.Add(new CommandBinding(ColorSelected, OnColorSelectedExecuted, OnColorSelectedCanExecuted));

            CalculateRange(BaseColor);

        }

        static ColorRange()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ColorRange),
                 new FrameworkPropertyMetadata(typeof(ColorRange)));
        }
        #endregion

        /// <summary>
        /// A parameter that is not a SolidColorBrush, including null, is ignored and leaves
        /// SelectedColor as it was.
        /// </summary>
        private void OnColorSelectedExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            SolidColorBrush brush = e.Parameter as SolidColorBrush;

            if (brush != null)
            {
                this.SelectedColor = brush;
            }
        }

        /// <summary>
        /// Always allows execution and marks the query handled, so it stops routing here.
        /// </summary>
        private static void OnColorSelectedCanExecuted(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
            e.Handled = true;
        }

        /// <summary>
        /// The new value is null when BaseColor is cleared. CalculateRange then returns early and
        /// the previous brushes stay in place.
        /// </summary>
        private static void BaseColorChanged(DependencyObject d,
          DependencyPropertyChangedEventArgs e)
        {
            ((ColorRange)d).CalculateRange((SolidColorBrush)e.NewValue);
        }
        
        #region properties

        public SolidColorBrush SelectedColor
        {
            get { return (SolidColorBrush)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public SolidColorBrush BaseColor
        {
            get { return (SolidColorBrush)GetValue(BaseColorProperty); }
            set { SetValue(BaseColorProperty, value); }
        }
        
        public SolidColorBrush Color90
        {
            get { return (SolidColorBrush)GetValue(Color90Property); }
            set { SetValue(Color90Property, value); }
        }

        public SolidColorBrush Color80
        {
            get { return (SolidColorBrush)GetValue(Color80Property); }
            set { SetValue(Color80Property, value); }
        }

        public SolidColorBrush Color70
        {
            get { return (SolidColorBrush)GetValue(Color70Property); }
            set { SetValue(Color70Property, value); }
        }

        public SolidColorBrush Color60
        {
            get { return (SolidColorBrush)GetValue(Color60Property); }
            set { SetValue(Color60Property, value); }
        }

        public SolidColorBrush Color50
        {
            get { return (SolidColorBrush)GetValue(Color50Property); }
            set { SetValue(Color50Property, value); }
        }

        public SolidColorBrush Color40
        {
            get { return (SolidColorBrush)GetValue(Color40Property); }
            set { SetValue(Color40Property, value); }
        }
        
        public SolidColorBrush Color30
        {
            get { return (SolidColorBrush)GetValue(Color30Property); }
            set { SetValue(Color30Property, value); }
        }
        
        public SolidColorBrush Color20
        {
            get { return (SolidColorBrush)GetValue(Color20Property); }
            set { SetValue(Color20Property, value); }
        }

        public SolidColorBrush Color10
        {
            get { return (SolidColorBrush)GetValue(Color10Property); }
            set { SetValue(Color10Property, value); }
        } 

        #endregion

        #region private methods

        /// <summary>
        /// Each factor fills one property: 0.9 goes to Color90, 0.5 to Color50, and so on down to
        /// 0.1 for Color10. Every call creates nine new brush instances rather than changing the
        /// existing ones.
        /// </summary>
        private void CalculateRange(SolidColorBrush brush)
        {
            if (brush == null)
                return;

            Color color = brush.Color;

            Color90 = new SolidColorBrush(
                ColorUtilities.SetBrightness(color, 0.9));

            Color80 = new SolidColorBrush(
                ColorUtilities.SetBrightness(color, 0.8));

            Color70 = new SolidColorBrush(
                ColorUtilities.SetBrightness(color, 0.7));

            Color60 = new SolidColorBrush(
                ColorUtilities.SetBrightness(color, 0.6));

            Color50 = new SolidColorBrush(
                ColorUtilities.SetBrightness(color, 0.5));

            Color40 = new SolidColorBrush(
                ColorUtilities.SetBrightness(color, 0.4));

            Color30 = new SolidColorBrush(
                ColorUtilities.SetBrightness(color, 0.3));

            Color20 = new SolidColorBrush(
                ColorUtilities.SetBrightness(color, 0.2));

            Color10 = new SolidColorBrush(
                ColorUtilities.SetBrightness(color, 0.1));

            // Requests a new render pass once all nine brushes have been replaced.
            InvalidateVisual();
        }

        private void CalculateRange()
        {
            CalculateRange(BaseColor);
        }

        #endregion
    }
}
