#pragma warning disable 1591

namespace Galvolio.Windows {
    
    
    /// <summary>
    /// StrokeEditorWindow
    /// </summary>
    public partial class StrokeEditorWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        #line 11 "..\..\..\..\..\Main\Source\Galvolio\Windows\StrokeEditorWindow.xaml"
        internal Galvolio.Controls.UI.StrokePanel.StrokeAttributesEditor strokeEditor;
        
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
            System.Uri resourceLocater = new System.Uri("/Galvolio;component/windows/strokeeditorwindow.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// _CreateDelegate
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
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
            this.strokeEditor = ((Galvolio.Controls.UI.StrokePanel.StrokeAttributesEditor)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
