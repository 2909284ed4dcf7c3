/*
 * Code-behind for a dialog that edits a document's name, width, height, resolution and measurement
 * units. Width and height pass through UnitHelper.ConvertPixels, using the currently selected unit
 * and DPI, on every get and set of the text boxes. OnOk sets DialogResult to true and closes the
 * window.
 */
using System.Windows;
using Galvolio.Controls.Helpers.Units;
using System.Windows.Controls;
using Galvolio.Controls.Helpers;
using Galvolio.Controls;
using Galvolio.Data;

namespace Galvolio.Windows
{
    /// <summary>
    /// Interaction logic for DocumentSizeWindow.xaml
    /// </summary>
    public partial class DocumentSizeWindow : Window
    {
        #region .ctor

        public DocumentSizeWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region MeasurementsUnits

        /// <summary>
        /// Reads and writes the selection of the unitTypes list directly, so the list's items must
        /// be MeasurementsUnits values for the cast to succeed.
        /// </summary>
        public MeasurementsUnits MeasurementsUnits
        {
            get { return (MeasurementsUnits)unitTypes.SelectedItem; }
            set { unitTypes.SelectedItem = value; }
        }

        #endregion

        #region DocumentDpi

        public double DocumentDpi 
        {
            get { return dpiTextBox.Value; } 
            set { dpiTextBox.Value = value; } 
        }

        #endregion

        #region DocumentWidth

        /// <summary>
        /// The conversion reads MeasurementsUnits and DocumentDpi at the moment of the call.
        /// Callers should therefore set those two before width and height; otherwise the text box
        /// holds a value converted with the previous unit or DPI. The getter passes true as the
        /// last argument and the setter passes false.
        /// </summary>
        public double DocumentWidth
        {
            get 
            {
                return UnitHelper.ConvertPixels(MeasurementsUnits, DocumentDpi,
                    widthTextBox.Value, true);
            }
            set
            {
                widthTextBox.Value = UnitHelper.ConvertPixels(MeasurementsUnits, 
                    DocumentDpi, value, false);
            }
        } 

        #endregion

        #region DocumentHeight

        /// <summary>
        /// Follows the same conversion and ordering rule as DocumentWidth.
        /// </summary>
        public double DocumentHeight
        {
            get 
            {
                return UnitHelper.ConvertPixels(MeasurementsUnits, DocumentDpi,
                    heightTextBox.Value, true);
            }
            set 
            {
                heightTextBox.Value = UnitHelper.ConvertPixels(MeasurementsUnits,
                    DocumentDpi, value, false); 
            }
        } 

        #endregion

        #region DocumentName

        public string DocumentName
        { 
            get { return nameTextBox.Text; } 
            set { nameTextBox.Text = value; } 
        } 

        #endregion

        #region Event Handlers

        /// <summary>
        /// Setting DialogResult to true is what ShowDialog returns to the caller.
        /// </summary>
        private void OnOk(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        #endregion
    }
}
