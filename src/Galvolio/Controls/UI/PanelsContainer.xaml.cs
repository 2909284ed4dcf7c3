/*
 * Binds the child panels to the document manager: the color editor's stroke brush to
 * CurrentFillBrush, and the layers panel to the document's Layers and CurrentLayer. All three
 * bindings are two-way and update their source on every change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Galvolio.Managers;
using Galvolio.Managers.Documents;

namespace Galvolio.Controls.UI
{
	public partial class PanelsContainer : UserControl
	{
		public PanelsContainer()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The manager must already have a document. The layer bindings hold the document that is
		/// current at call time, so they do not follow a later replacement unless this method is
		/// called again.
		/// </summary>
		public void SetBindings()
		{
			var mgr = ServiceBag.GetService<DocumentManager>();
			Binding fillBrushBinding = new Binding
			{
				Source = mgr,
				Path = new PropertyPath( "CurrentFillBrush" ),
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
			};
			colorEditor.SetBinding( ColorPanel.ColorPanelEditor.StrokeBrushProperty, fillBrushBinding );

			Binding layersBinding = new Binding
				                        {
					                        Source = mgr.Document,
					                        Path = new PropertyPath( "Layers" ),
					                        Mode = BindingMode.TwoWay,
					                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				                        };
			layersPanel.SetBinding( LayersPanel.LayersPanel.LayersProperty, layersBinding );

			Binding layerBinding = new Binding
				                       {
					                       Source = mgr.Document,
					                       Path = new PropertyPath( "CurrentLayer" ),
					                       Mode = BindingMode.TwoWay,
					                       UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
				                       };
			layersPanel.SetBinding( LayersPanel.LayersPanel.CurrentLayerProperty, layerBinding );
		}
	}
}
