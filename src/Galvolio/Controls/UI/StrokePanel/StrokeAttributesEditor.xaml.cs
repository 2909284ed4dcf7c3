/*
 * Edits brush settings held in a StrokeAttributes object by mirroring each of them in a dependency
 * property. A change to one of these properties runs its callback, which writes the value into the
 * attributes and raises PropertyChanged with the property's name. A change reported by the
 * attributes comes back through InkAttributesPropertyChanged, which copies it into the matching
 * property only when the two differ, so the round trip stops after one pass. Replacing
 * StrokeAttributes moves the subscription to the new object and loads all of its values. Angle,
 * SkewX and SkewY are merged into one tip matrix by UpdateTipTransformations.
 */
using Galvolio.Data;
using Galvolio.Data.Strokes;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;

namespace Galvolio.Controls.UI.StrokePanel
{
   /// <summary>
   /// Interaction logic for StrokeAttributesEditor.xaml
   /// </summary>
   public partial class StrokeAttributesEditor : UserControl, INotifyPropertyChanged
   {
      public StrokeAttributesEditor()
      {
         InitializeComponent();
         // Gives each editor its own attributes. The assignment runs StrokeAttributesChanged,
         // which subscribes to them and loads their values into the properties.
         StrokeAttributes = new StrokeAttributes();
      }

      /// <summary>
      /// A constant with no dependency property or change notification behind it.
      /// </summary>
      public bool StylusEnabled
      {
         get { return true; }
      }




      #region StrokeAttributes dependency property

      /// <summary>
      /// The default StrokeAttributes instance is created once at registration and shared, so each
      /// editor starts on attributes of its own, set in its constructor.
      /// </summary>
      public static readonly DependencyProperty StrokeAttributesProperty = DependencyProperty.Register("StrokeAttributes", typeof(StrokeAttributes), typeof(StrokeAttributesEditor),
         new PropertyMetadata ( new StrokeAttributes(),StrokeAttributesChanged));

      public StrokeAttributes StrokeAttributes
      {
         get { return (StrokeAttributes)GetValue(StrokeAttributesProperty); }
         set { SetValue(StrokeAttributesProperty, value); }
      }

      /// <summary>
      /// Unhooks the replaced attributes so their later changes no longer reach this editor, then
      /// loads the new object's values through the property setters.
      /// </summary>
      private static void StrokeAttributesChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         StrokeAttributes oldAttributes = e.OldValue as StrokeAttributes;
         if (oldAttributes != null)
            oldAttributes.PropertyChanged -= paintPanel.InkAttributesPropertyChanged;
         // With null the editor stays unhooked and keeps its current property values.
         if (paintPanel.StrokeAttributes == null) return;
         paintPanel.StrokeAttributes.PropertyChanged += paintPanel.InkAttributesPropertyChanged;
         // Each setter whose value differs runs its own callback, which writes the same value back
         // into the new attributes. Any echo from the attributes stops at the inequality checks in
         // InkAttributesPropertyChanged.
         paintPanel.Thickness = paintPanel.StrokeAttributes.Thickness;
         paintPanel.ProportionalWidth = paintPanel.StrokeAttributes.Width;
         paintPanel.ProportionalHeight = paintPanel.StrokeAttributes.Heigth;
         // Setting Angle, SkewX and SkewY one after another rebuilds the tip transform three
         // times, and the first two rebuilds write the editor's older skew values into the brush,
         // so the brush's own skews are read before any of them is set.
         double skewX = paintPanel.StrokeAttributes.SkewX, skewY = paintPanel.StrokeAttributes.SkewY;
         paintPanel.Angle = paintPanel.StrokeAttributes.Angle;
         paintPanel.SkewX = skewX;
         paintPanel.SkewY = skewY;
         paintPanel.Hardness = paintPanel.StrokeAttributes.Hardness;
         paintPanel.Fluidness = paintPanel.StrokeAttributes.Fluidness;
         paintPanel.Opacity = paintPanel.StrokeAttributes.Opacity;
         paintPanel.FitToCurve = paintPanel.StrokeAttributes.FitToCurve;
         paintPanel.IsPressureSensitive = paintPanel.StrokeAttributes.IsPressureSensitive;
         // Reads the tip as a bool; any tip other than Ellipse counts as false.
         paintPanel.IsEllipticalTip = paintPanel.StrokeAttributes.StylusTip == StylusTip.Ellipse;
         // Raised last, so listeners see StrokeAttributes only after every editor property has
         // been loaded.
         paintPanel.RaisePropertyChanged("StrokeAttributes");
      }

      /// <summary>
      /// Each branch needs both the matching name and a differing value. When the change came from
      /// one of this editor's callbacks, the values already agree and nothing is set, which keeps
      /// editor and attributes from updating each other endlessly. Example: setting Thickness to 3
      /// writes 3 into the attributes; if they report "Thickness", 3 != 3 is false and the branch
      /// is skipped.
      /// </summary>
      private void InkAttributesPropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e.PropertyName == "Thickness" && Thickness != StrokeAttributes.Thickness)
            Thickness = StrokeAttributes.Thickness;

         if (e.PropertyName == "Width" && ProportionalWidth != StrokeAttributes.Width)
            ProportionalWidth = StrokeAttributes.Width;

         // The attributes report the height under the name "Heigth", which is what this branch
         // matches.
         if (e.PropertyName == "Heigth" && ProportionalHeight != StrokeAttributes.Heigth)
            ProportionalHeight = StrokeAttributes.Heigth;

         if (e.PropertyName == "Angle" && Angle != StrokeAttributes.Angle)
            Angle = StrokeAttributes.Angle;

         if (e.PropertyName == "SkewX" && SkewX != StrokeAttributes.SkewX)
            SkewX = StrokeAttributes.SkewX;

         if (e.PropertyName == "SkewY" && SkewY != StrokeAttributes.SkewY)
            SkewY = StrokeAttributes.SkewY;

         if (e.PropertyName == "FitToCurve" && FitToCurve != StrokeAttributes.FitToCurve)
            FitToCurve = StrokeAttributes.FitToCurve;

         if (e.PropertyName == "IsPressureSensitive" && IsPressureSensitive != StrokeAttributes.IsPressureSensitive)
            IsPressureSensitive = StrokeAttributes.IsPressureSensitive;

         if (e.PropertyName == "Hardness" && Hardness != StrokeAttributes.Hardness)
            Hardness = StrokeAttributes.Hardness;

         if (e.PropertyName == "Fluidness" && Fluidness != StrokeAttributes.Fluidness)
            Fluidness = StrokeAttributes.Fluidness;

         if (e.PropertyName == "Opacity" && Opacity != StrokeAttributes.Opacity)
            Opacity = StrokeAttributes.Opacity;

         // Computed for every notification, but applied only on a "StylusTip" change.
         bool isEllipticalTip = StrokeAttributes.StylusTip == StylusTip.Ellipse;
         if (e.PropertyName == "StylusTip" && IsEllipticalTip != isEllipticalTip)
            IsEllipticalTip = isEllipticalTip;

      }
      #endregion

      #region Thickness dependency property

      /// <summary>
      /// LengthConverter lets XAML give the value as a length with a unit, such as "1in", which
      /// becomes 96 device-independent pixels; a bare number is taken as pixels.
      /// </summary>
      [TypeConverter(typeof(LengthConverter))]
      public double Thickness
      {
         get { return (double)GetValue(ThicknessProperty); }
         set { SetValue(ThicknessProperty, value); }
      }

      public static readonly DependencyProperty ThicknessProperty = DependencyProperty.Register("Thickness", typeof(double), typeof(StrokeAttributesEditor),
         new PropertyMetadata(1.0, ThicknessChanged));

      private static void ThicknessChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         // Writes straight into the current attributes, as every property callback here does, so
         // StrokeAttributes must not be null when this runs.
         paintPanel.StrokeAttributes.Thickness = (double)e.NewValue;
         paintPanel.RaisePropertyChanged("Thickness");
      }

      #endregion

      #region ProportionalWidth dependency property

      [TypeConverter(typeof(LengthConverter))]
      public double ProportionalWidth
      {
         get { return (double)GetValue(ProportionalWidthProperty); }
         set { SetValue(ProportionalWidthProperty, value); }
      }

      public static readonly DependencyProperty ProportionalWidthProperty = DependencyProperty.Register("ProportionalWidth", typeof(double), typeof(StrokeAttributesEditor),
         new PropertyMetadata(1.0, ProportionalWidthChanged));

      /// <summary>
      /// The editor's ProportionalWidth is stored in the attributes' Width.
      /// </summary>
      private static void ProportionalWidthChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         paintPanel.StrokeAttributes.Width = (double)e.NewValue;
         paintPanel.RaisePropertyChanged("ProportionalWidth");
      }

      #endregion

      #region ProportionalHeight dependency property

      [TypeConverter(typeof(LengthConverter))]
      public double ProportionalHeight
      {
         get { return (double)GetValue(ProportionalHeightProperty); }
         set { SetValue(ProportionalHeightProperty, value); }
      }

      public static readonly DependencyProperty ProportionalHeightProperty = DependencyProperty.Register("ProportionalHeight", typeof(double), typeof(StrokeAttributesEditor),
         new PropertyMetadata(1.0, ProportionalHeightChanged));

      /// <summary>
      /// The editor's ProportionalHeight is stored in the attributes' Heigth.
      /// </summary>
      private static void ProportionalHeightChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         paintPanel.StrokeAttributes.Heigth = (double)e.NewValue;
         paintPanel.RaisePropertyChanged("ProportionalHeight");
      }

      #endregion

      #region Angle dependency property


      public double Angle
      {
         get { return (double)GetValue(AngleProperty); }
         set { SetValue(AngleProperty, value); }
      }

      public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double), typeof(StrokeAttributesEditor),
         new PropertyMetadata(0.0, AngleChanged));

      /// <summary>
      /// Combines the new angle with the editor's current skews. The order in which Angle, SkewX
      /// and SkewY are set therefore decides which values are combined at each step.
      /// </summary>
      private static void AngleChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         paintPanel.UpdateTipTransformations((double)e.NewValue, paintPanel.SkewX, paintPanel.SkewY);
         paintPanel.RaisePropertyChanged("Angle");
      }

      #endregion

      #region SkewX dependency property

      public double SkewX
      {
         get { return (double)GetValue(SkewXProperty); }
         set { SetValue(SkewXProperty, value); }
      }

      public static readonly DependencyProperty SkewXProperty = DependencyProperty.Register("SkewX", typeof(double), typeof(StrokeAttributesEditor),
         new PropertyMetadata(0.0, SkewXChanged));

      /// <summary>
      /// Like AngleChanged, but the new horizontal skew is combined with the current angle and
      /// vertical skew.
      /// </summary>
      private static void SkewXChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         paintPanel.UpdateTipTransformations(paintPanel.Angle, (double)e.NewValue, paintPanel.SkewY);
         paintPanel.RaisePropertyChanged("SkewX");
      }

      #endregion

      #region SkewY dependency property
      public double SkewY
      {
         get { return (double)GetValue(SkewYProperty); }
         set { SetValue(SkewYProperty, value); }
      }

      public static readonly DependencyProperty SkewYProperty = DependencyProperty.Register("SkewY", typeof(double), typeof(StrokeAttributesEditor),
         new PropertyMetadata(0.0, SkewYChanged));

      /// <summary>
      /// Like AngleChanged, but the new vertical skew is combined with the current angle and
      /// horizontal skew.
      /// </summary>
      private static void SkewYChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         paintPanel.UpdateTipTransformations(paintPanel.Angle, paintPanel.SkewX, (double)e.NewValue);
         paintPanel.RaisePropertyChanged("SkewY");
      }
      #endregion

      #region UpdateTipTransformations
      /// <summary>
      /// TransformGroup applies its children in order, so a point is first skewed by skewX and
      /// skewY degrees and then rotated by angle degrees. Swapping the two Add calls would give a
      /// different matrix whenever both a skew and the angle are nonzero. With angle 90 and both
      /// skews 0, the matrix turns (1,0) into (0,1).
      /// </summary>
      private void UpdateTipTransformations(double angle, double skewX, double skewY)
      {
         TransformGroup transformGroup = new TransformGroup();
         RotateTransform rt = new RotateTransform(angle);
         SkewTransform st = new SkewTransform(skewX, skewY);
         transformGroup.Children.Add(st);
         transformGroup.Children.Add(rt);
         // Value flattens the group into a single Matrix at this moment.
         StrokeAttributes.StylusTrasform = transformGroup.Value;
         // The three inputs are stored after the matrix. Each write may raise PropertyChanged on
         // the attributes, which InkAttributesPropertyChanged ignores when the editor already
         // holds the same value.
         StrokeAttributes.Angle = angle;
         StrokeAttributes.SkewX = skewX;
         StrokeAttributes.SkewY = skewY;
      }
      #endregion

      #region Opacity dependency property

      /// <summary>
      /// This float property and OpacityProperty hide the inherited UIElement members of the same
      /// names. Code going through this type therefore sets the brush opacity, not how transparent
      /// the control is drawn.
      /// </summary>
      public float Opacity
      {
         get { return (float)GetValue(OpacityProperty); }
         set { SetValue(OpacityProperty, value); }
      }

      public static readonly DependencyProperty OpacityProperty = DependencyProperty.Register("Opacity", typeof(float), typeof(StrokeAttributesEditor),
         new PropertyMetadata(1f, OpacityChanged));

      private static void OpacityChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         paintPanel.StrokeAttributes.Opacity = (float)e.NewValue;
         paintPanel.RaisePropertyChanged("Opacity");
      }

      #endregion

      #region Hardness dependency property

      public float Hardness
      {
         get { return (float)GetValue(HardnessProperty); }
         set { SetValue(HardnessProperty, value); }
      }

      /// <summary>
      /// Hardness and Fluidness start at 0.5 until StrokeAttributesChanged loads the values of the
      /// constructor's attributes.
      /// </summary>
      public static readonly DependencyProperty HardnessProperty = DependencyProperty.Register("Hardness", typeof(float), typeof(StrokeAttributesEditor),
         new PropertyMetadata(0.5f, HardnessChanged));

      private static void HardnessChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         paintPanel.StrokeAttributes.Hardness = (float)e.NewValue;
         paintPanel.RaisePropertyChanged("Hardness");
      }

      #endregion

      #region Fluidness dependency property

      public float Fluidness
      {
         get { return (float)GetValue(FluidnessProperty); }
         set { SetValue(FluidnessProperty, value); }
      }

      public static readonly DependencyProperty FluidnessProperty = DependencyProperty.Register("Fluidness", typeof(float), typeof(StrokeAttributesEditor),
         new PropertyMetadata(0.5f, FluidnessChanged));

      private static void FluidnessChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         paintPanel.StrokeAttributes.Fluidness = (float)e.NewValue;
         paintPanel.RaisePropertyChanged("Fluidness");
      }

      #endregion

      #region IsEllipticalTip dependency property

      public bool IsEllipticalTip
      {
         get { return (bool)GetValue(IsEllipticalTipProperty); }
         set { SetValue(IsEllipticalTipProperty, value); }
      }

      public static readonly DependencyProperty IsEllipticalTipProperty = DependencyProperty.Register("IsEllipticalTip", typeof(bool), typeof(StrokeAttributesEditor),
         new PropertyMetadata(true, IsEllipticalTipChanged));

      private static void IsEllipticalTipChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         // True gives an Ellipse tip and false a Rectangle tip; these are the only two values
         // StylusTip has.
         if ((bool)e.NewValue)
            paintPanel.StrokeAttributes.StylusTip = StylusTip.Ellipse;
         else
            paintPanel.StrokeAttributes.StylusTip = StylusTip.Rectangle;
         paintPanel.RaisePropertyChanged("IsEllipticalTip");
      }

      #endregion

      #region FitToCurve dependency property

      public bool FitToCurve
      {
         get { return (bool)GetValue(FitToCurveProperty); }
         set { SetValue(FitToCurveProperty, value); }
      }

      public static readonly DependencyProperty FitToCurveProperty = DependencyProperty.Register("FitToCurve", typeof(bool), typeof(StrokeAttributesEditor),
         new PropertyMetadata(false, FitToCurveChanged));

      private static void FitToCurveChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         paintPanel.StrokeAttributes.FitToCurve = (bool)e.NewValue;
         paintPanel.RaisePropertyChanged("FitToCurve");
      }

      #endregion

      #region IsPressureSensitive dependency property

      public bool IsPressureSensitive
      {
         get { return (bool)GetValue(IsPressureSensitiveProperty); }
         set { SetValue(IsPressureSensitiveProperty, value); }
      }

      public static readonly DependencyProperty IsPressureSensitiveProperty = DependencyProperty.Register("IsPressureSensitive", typeof(bool), typeof(StrokeAttributesEditor),
         new PropertyMetadata(true, IsPressureSensitiveChanged));

      private static void IsPressureSensitiveChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
      {
         StrokeAttributesEditor paintPanel = (StrokeAttributesEditor)dependencyObject;
         paintPanel.StrokeAttributes.IsPressureSensitive = (bool)e.NewValue;
         paintPanel.RaisePropertyChanged("IsPressureSensitive");
      }

      #endregion

      #region INotifyPropertyChanged Members

      /// <summary>
      /// Raised once per editor property change, with that property's name, and with
      /// "StrokeAttributes" after a new attributes object is loaded.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;

      #endregion
      #region INotifyPropertyChanged Members

      /// <summary>
      /// Does nothing when no handler is attached.
      /// </summary>
      protected void RaisePropertyChanged(string propertyName)
      {
         PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
         if (PropertyChanged != null)
            PropertyChanged(this, e);
      }
      #endregion

      #region IsElliptical segment

      /// <summary>
      /// Writes the tip into the attributes directly, not through IsEllipticalTip. The property
      /// follows only if the attributes report the change as "StylusTip" to
      /// InkAttributesPropertyChanged.
      /// </summary>
      private void IsElliptical_Checked(object sender, RoutedEventArgs e)
      {
         StrokeAttributes.StylusTip = StylusTip.Ellipse;
      }

      /// <summary>
      /// Runs on any uncheck of the button it is wired to and sets a Rectangle tip.
      /// </summary>
      private void RadioButton_Unchecked(object sender, RoutedEventArgs e)
      {
         StrokeAttributes.StylusTip = StylusTip.Rectangle;
      }
      #endregion


   }
}
