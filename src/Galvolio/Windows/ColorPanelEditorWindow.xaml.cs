/*
 * Opens a window whose colour editor shows and changes the fill brush that the document manager
 * keeps for drawing and for new tools.
 */
using System.Windows;
using System.Windows.Data;

namespace Galvolio.Windows
{
	public partial class ColorPanelEditorWindow : Window
	{
		/// <summary>
		/// Edits the manager's current fill brush directly through a two-way binding.
		/// </summary>
		public ColorPanelEditorWindow()
		{
			InitializeComponent();

			var mgr = Managers.ServiceBag.GetService<Managers.Documents.DocumentManager>();
			// Each edit reaches the manager at once, and the manager's change notice brings back
			// fills set elsewhere, such as by an applied tool.
			Binding fillBrushBinding = new Binding
			                           	{
			                           		Source = mgr,
			                           		Path = new PropertyPath( "CurrentFillBrush" ),
			                           		Mode = BindingMode.TwoWay,
			                           		UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			                           	};
			colorEditor.SetBinding( Controls.UI.ColorPanel.ColorPanelEditor.StrokeBrushProperty, fillBrushBinding );
		}
	}
}
