/*
 * Window whose stroke editor edits the document manager's CurrentStrokeAttributes through a
 * two-way binding.
 */
using System.Windows;
using System.Windows.Data;

namespace Galvolio.Windows
{
	public partial class StrokeEditorWindow : Window
	{
		public StrokeEditorWindow()
		{
			InitializeComponent();

			// The binding source is the manager instance fetched when the window is constructed.
			var mgr = Managers.ServiceBag.GetService<Managers.Documents.DocumentManager>();
			Binding strokeBinding = new Binding
			                        	{
			                        		Source = mgr,
			                        		Path = new PropertyPath( "CurrentStrokeAttributes" ),
			                        		Mode = BindingMode.TwoWay,
			                        		UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			                        	};
			// With the PropertyChanged trigger, each edit is written back to the manager as soon
			// as it happens.
			strokeEditor.SetBinding( Controls.UI.StrokePanel.StrokeAttributesEditor.StrokeAttributesProperty, strokeBinding );
		}
	}
}
