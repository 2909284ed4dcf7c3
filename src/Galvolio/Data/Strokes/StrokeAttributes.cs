/*
 * Bindable settings for a stroke tip: a thickness, Width and Heigth values used only as an aspect
 * ratio, tip shape, pressure and curve-fitting flags, a tip transform, and angle, skew, opacity,
 * hardness and fluidness values. It converts to and from WPF Ink DrawingAttributes. Thickness is
 * the tip's longer side, and Width and Heigth are reduced to ratios no greater than one, so
 * GetStylusSize can rebuild the tip size from them. Every setter raises a property change named
 * after its property.
 */
using System;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media;

namespace Galvolio.Data.Strokes
{
    public class StrokeAttributes : BindableObject
    {
        #region Members
#pragma warning disable 169
        /// <summary>
        /// With these defaults the tip is a 1 by 1 ellipse.
        /// </summary>
        private double m_thickness = 1;
        private double m_width = 1;
        private double m_heigth = 1;
        private StylusTip m_stylusTip = StylusTip.Ellipse;
        private bool m_isPressureSensitive = true;
        private bool m_fitToCurve = false;
        private Matrix m_stylusTrasform = Matrix.Identity;
        private float m_opacity = 1;
        private float m_hardness = 0.5F;
        private float m_fluidness = 0.5F;
        private double m_angle = 0;
        private double m_skewX = 0;
        private double m_skewY = 0;
#pragma warning restore 169
        #endregion
        #region Constructors

        public StrokeAttributes()
        {
        }

        /// <summary>
        /// For example, a 4 wide by 2 high tip gives ratioWidth 2 clamped to 1 and ratioHeight 0.5.
        /// Thickness is then max(4/1, 2/0.5) = 4, with Width 1 and Heigth 0.5, which GetStylusSize
        /// turns back into 4 by 2. A zero side produces 0/0 in one term, and Math.Max then returns
        /// NaN for Thickness.
        /// </summary>
        public StrokeAttributes(DrawingAttributes drawingAttributes)
        {
            Size size = new System.Windows.Size(drawingAttributes.Width, drawingAttributes.Height);
            double ratioWidth = size.Width / size.Height;
            ratioWidth = ratioWidth > 1 ? 1 : ratioWidth;
            double ratioHeight = size.Height / size.Width;
            ratioHeight = ratioHeight > 1 ? 1 : ratioHeight;

            this.Thickness = Math.Max(size.Width / ratioWidth, size.Height / ratioHeight);
            this.Width = ratioWidth;
            this.Heigth = ratioHeight;
            // The stored flag is the inverse of IgnorePressure.
            this.IsPressureSensitive = !drawingAttributes.IgnorePressure;
            this.FitToCurve = drawingAttributes.FitToCurve;
            this.StylusTip = drawingAttributes.StylusTip;
            this.StylusTrasform = drawingAttributes.StylusTipTransform;
        }
        #endregion
        #region Properties

        public double Thickness {
            get { return m_thickness; }
            set
            {
                m_thickness = value;
                RaisePropertyChanged("Thickness");
            }
        }

        public double Width {
            get { return m_width; }
            set
            {
                m_width = value;
                RaisePropertyChanged("Width");
            }
        }


        public double Heigth {
            get { return m_heigth; }
            set
            {
                m_heigth = value;
                RaisePropertyChanged("Heigth");
            }
        }


        public StylusTip StylusTip {
            get { return m_stylusTip; }
            set
            {
                m_stylusTip = value;
                RaisePropertyChanged("StylusTip");
            }
        }

        public bool IsPressureSensitive {
            get { return m_isPressureSensitive; }
            set
            {
                m_isPressureSensitive = value;
                RaisePropertyChanged("IsPressureSensitive");
            }
        }
        public bool FitToCurve {
            get { return m_fitToCurve; }
            set
            {
                m_fitToCurve = value;
                RaisePropertyChanged("FitToCurve");
            }
        }

        public Matrix StylusTrasform {
            get { return m_stylusTrasform; }
            set {
                m_stylusTrasform = value;
                RaisePropertyChanged("StylusTrasform");
            }
        }

        public double Angle {
            get { return m_angle; }
            set
            {
                m_angle = value;
                RaisePropertyChanged("Angle");
            }


        }


        public double SkewX {
            get { return m_skewX; }
            set
            {
                m_skewX = value;
                RaisePropertyChanged("SkewX");
            }
        }

        public double SkewY {
            get { return m_skewY; }
            set
            {
                m_skewY = value;
                RaisePropertyChanged("SkewY");
            }
        }

        public float Opacity {
            get { return m_opacity; }
            set
            {
                m_opacity = value;
                RaisePropertyChanged("Opacity");
            }
        }
        public float Hardness {
            get { return m_hardness; }
            set
            {
                m_hardness = value;
                RaisePropertyChanged("Hardness");
            }
        }

        public float Fluidness {
            get { return m_fluidness; }
            set
            {
                m_fluidness = value;
                RaisePropertyChanged("Fluidness");
            }
        }
        #endregion
        #region Methods

        /// <summary>
        /// Copies all thirteen properties into a new instance. Matrix is a value type, so the
        /// transform is copied too.
        /// </summary>
        public StrokeAttributes Clone()
        {
            StrokeAttributes attributes = new StrokeAttributes();
            attributes.Thickness = this.Thickness;
            attributes.Width = this.Width;
            attributes.Heigth = this.Heigth;
            attributes.StylusTip = this.StylusTip;
            attributes.IsPressureSensitive = this.IsPressureSensitive;
            attributes.FitToCurve = this.FitToCurve;
            attributes.StylusTrasform = this.StylusTrasform;
            attributes.Angle = this.Angle;
            attributes.SkewX = this.SkewX;
            attributes.SkewY = this.SkewY;
            attributes.Opacity = this.Opacity;
            attributes.Hardness = this.Hardness;
            attributes.Fluidness = this.Fluidness;
            return attributes;
        }

        /// <summary>
        /// Only tip size, pressure, curve fitting, tip shape and transform are carried over. Angle,
        /// skew, opacity, hardness and fluidness do not appear in the result, and Shape.Render
        /// applies Opacity on its own.
        /// </summary>
        public System.Windows.Ink.DrawingAttributes ToDrawingAttributes()
        {
            DrawingAttributes attr = new DrawingAttributes();
            Size size = this.GetStylusSize();
            attr.Width = size.Width;
            attr.Height = size.Height;
            attr.IgnorePressure = !this.IsPressureSensitive;
            attr.FitToCurve = this.FitToCurve;
            attr.StylusTip = this.StylusTip;
            attr.StylusTipTransform = this.StylusTrasform;
            return attr;
        }

        public Size GetStylusSize()
        {
            // Only the ratio of Width to Heigth matters, not their size. For example, Width 3 and
            // Heigth 1 with Thickness 6 give ratios 1 and 1/3, so the size is 6 by 2, and Width 6
            // with Heigth 2 gives the same result.
            double ratioWidth = Width / Heigth;
            ratioWidth = ratioWidth > 1 ? 1 : ratioWidth;
            double ratioHeight = Heigth / Width;
            ratioHeight = ratioHeight > 1 ? 1 : ratioHeight;

            return new Size
            {
                Width = ratioWidth * Thickness,
                Height = ratioHeight * Thickness
            };
        }


        public override string ToString()
        {
            // F shows Width/Heigth as a pair. Hardness, Fluidness and the tip transform are not
            // included.
            return string.Format("T={0},F={1}/{2},Tip={3},Pressure={4},Fit={5},A={6}°,Sx={7},Sy={8},O={9}",
                                 Thickness, Width, Heigth, StylusTip, IsPressureSensitive, FitToCurve, Angle, SkewX,
                                 SkewY, Opacity);
        }
        #endregion
    }
}
