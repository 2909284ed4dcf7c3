/*
 * Builds a tool window whose layers panel shows and edits the document's layer list and selected
 * layer through two-way bindings set up once in the constructor.
 */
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

            // The bindings go through the manager, so they follow its Document when New or Open
            // replaces it.
            Binding layerBinding = new Binding();
            layerBinding.Source = doc;
            layerBinding.Path = new PropertyPath("Document.Layers");
            layerBinding.Mode = BindingMode.TwoWay;
            // PropertyChanged writes each change in the panel back to the document at once, rather
            // than waiting for focus to leave.
            layerBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            layersPanel.SetBinding(Controls.UI.LayersPanel.LayersPanel.LayersProperty, layerBinding);

            Binding currentLayerBinding = new Binding();
            currentLayerBinding.Source = doc;
            currentLayerBinding.Path = new PropertyPath("Document.CurrentLayer");
            currentLayerBinding.Mode = BindingMode.TwoWay;
            currentLayerBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // The canvas binds the same document's CurrentLayer, so a layer picked here reaches
            // the canvas through the document.
            layersPanel.SetBinding(Controls.UI.LayersPanel.LayersPanel.CurrentLayerProperty, currentLayerBinding);
        }
    }

}
