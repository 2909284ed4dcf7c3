#pragma warning disable 1591

namespace Galvolio.Controls.UI {
    
    
    /// <summary>
    /// PanelsContainer
    /// </summary>
    public partial class PanelsContainer : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        
        #line 12 "..\..\..\..\..\..\Main\Source\Galvolio\Controls\UI\PanelsContainer.xaml"
        internal Galvolio.Controls.UI.ColorPanel.ColorPanelEditor colorEditor;
        
        #line default
        #line hidden
        
        
        #line 14 "..\..\..\..\..\..\Main\Source\Galvolio\Controls\UI\PanelsContainer.xaml"
        internal Galvolio.Controls.UI.LayersPanel.LayersPanel layersPanel;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Galvolio;component/controls/ui/panelscontainer.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Connect
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.colorEditor = ((Galvolio.Controls.UI.ColorPanel.ColorPanelEditor)(target));
            return;
            case 2:
            this.layersPanel = ((Galvolio.Controls.UI.LayersPanel.LayersPanel)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
