/*
 * Plain mutable value types that hold a color as hue, saturation and value, or as hue, saturation
 * and lightness; the constructors copy their arguments unchecked.
 */
using System.Windows;
using System.Windows.Controls;

namespace Galvolio.Controls.UI.ColorPanel
{
   struct HsvColor
   {
      public double H;
      public double S;
      public double V;

      public HsvColor(double h, double s, double v)
      {
         H = h;
         S = s;
         V = v;
      }
   }

   struct HslColor
   {
      public double H;
      public double S;
      public double L;

      public HslColor(double h, double s, double l)
      {
         H = h;
         S = s;
         L = l;
      }
   }
}
