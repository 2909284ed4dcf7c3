using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Galvolio.Data.ColorPalettes;
using Galvolio.Managers;
using Galvolio.Managers.ColorPalettes;

namespace Galvolio.Controls.UI.ColorPanel
{
   /// <summary>
   /// Swatches of the palette's styles, and shades of the chosen swatch. Choosing a swatch or a
   /// shade sets StrokeBrush.
   /// </summary>
   public partial class ColorPanelEditor : UserControl
   {
      public ColorPanelEditor()
      {
         InitializeComponent();
         paletteStyles.ItemsSource = ServiceBag.GetService<ColorPaletteManager>().ColorPalette.PaletteStyles;
         paletteStyles.SelectedIndex = 0;
      }

      #region StrokeBrush dependency property
      public static readonly DependencyProperty StrokeBrushProperty = DependencyProperty.Register("StrokeBrush", typeof(Brush), typeof(ColorPanelEditor),
         new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

      public Brush StrokeBrush
      {
         get { return (Brush)GetValue(StrokeBrushProperty); }
         set { SetValue(StrokeBrushProperty, value); }
      }
      #endregion

      /// <summary>
      /// Only a swatch the user picks sets the brush; the grid's own selection of its first swatch
      /// happens without focus in it and is left alone.
      /// </summary>
      private void OnSwatchSelected(object sender, SelectionChangedEventArgs e)
      {
         ColorPaletteItem item = colorGrid.SelectedItem as ColorPaletteItem;
         if (item != null && colorGrid.IsKeyboardFocusWithin)
            StrokeBrush = new SolidColorBrush(item.Color);
      }
   }
}
