using System.Windows.Input;
using System.Windows.Input.StylusPlugIns;
using Galvolio.Data.Strokes;

namespace Galvolio.Controls.Editors
{
    /// <summary>
    /// Stylus plug-in placed before the canvas renderer. It keeps the points of the stylus stroke
    /// in progress, from the last down or move, until the stylus is lifted.
    /// </summary>
    internal class StylusDataProcessingAddin : StylusPlugIn
    {
        #region Fields

        private StylusPointCollection m_stylusPoints;
        private StrokeAttributes m_strokeAttributes;

        #endregion

        #region Properties

        /// <summary>
        /// Null while no stroke is in progress.
        /// </summary>
        public StylusPointCollection StylusPoints
        {
            get { return m_stylusPoints; }
        }

        public StrokeAttributes StrokeAttributes
        {
            get { return m_strokeAttributes; }
            set { m_strokeAttributes = value; }
        }

        #endregion

        #region StylusPlugIn Members

        protected override void OnStylusDown(RawStylusInput rawStylusInput)
        {
            base.OnStylusDown(rawStylusInput);
            m_stylusPoints = rawStylusInput.GetStylusPoints();
        }

        protected override void OnStylusMove(RawStylusInput rawStylusInput)
        {
            base.OnStylusMove(rawStylusInput);
            m_stylusPoints = rawStylusInput.GetStylusPoints();
        }

        protected override void OnStylusUp(RawStylusInput rawStylusInput)
        {
            base.OnStylusUp(rawStylusInput);
            m_stylusPoints = null;
        }

        #endregion
    }
}
