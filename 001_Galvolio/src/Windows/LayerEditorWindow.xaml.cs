using System.Windows;
using System.Windows.Data;
using Galvolio.Managers;
using Galvolio.Managers.Documents;

namespace Galvolio.Windows
{
    public partial class LayerEditorWindow : Window
    {

        public LayerEditorWindow()
        {
            InitializeComponent();

            DocumentManager doc = ServiceBag.GetService<DocumentManager>();

            // The binding targets the document current at construction. Opening another document
            // needs a new window to follow it.
            Binding layerBinding = new Binding();
            layerBinding.Source = doc.Document;
            layerBinding.Path = new PropertyPath("Layers");
            layerBinding.Mode = BindingMode.TwoWay;
            layerBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            layersPanel.SetBinding(Controls.UI.LayersPanel.LayersPanel.LayersProperty, layerBinding);

            Binding currentLayerBinding = new Binding();
            currentLayerBinding.Source = doc.Document;
            currentLayerBinding.Path = new PropertyPath("CurrentLayer");
            currentLayerBinding.Mode = BindingMode.TwoWay;
            currentLayerBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            layersPanel.SetBinding(Controls.UI.LayersPanel.LayersPanel.CurrentLayerProperty, currentLayerBinding);
        }
    }

}
