#pragma warning disable 1591

namespace Galvolio.Windows {
    
    
    /// <summary>
    /// SplashWindow
    /// </summary>
    public partial class SplashWindow : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        #line 10 "..\..\..\..\..\Main\Source\Galvolio\Windows\SplashWindow.xaml"
        internal System.Windows.Controls.Image image;
        
        #line default
        #line hidden
        
        
        #line 12 "..\..\..\..\..\Main\Source\Galvolio\Windows\SplashWindow.xaml"
        internal System.Windows.Controls.Image image1;
        
        #line default
        #line hidden
        
        
        #line 79 "..\..\..\..\..\Main\Source\Galvolio\Windows\SplashWindow.xaml"
        internal System.Windows.Controls.Button closeBtn;
        
        #line default
        #line hidden
        
        
        #line 94 "..\..\..\..\..\Main\Source\Galvolio\Windows\SplashWindow.xaml"
        internal System.Windows.Controls.TextBlock buildNumberBlock;
        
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
            System.Uri resourceLocater = new System.Uri("/Galvolio;component/windows/splashwindow.xaml", System.UriKind.Relative);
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
            this.image = ((System.Windows.Controls.Image)(target));
            return;
            case 2:
            this.image1 = ((System.Windows.Controls.Image)(target));
            return;
            case 3:
            this.closeBtn = ((System.Windows.Controls.Button)(target));
            
            #line 79 "..\..\..\..\..\Main\Source\Galvolio\Windows\SplashWindow.xaml"
            this.closeBtn.Click += new System.Windows.RoutedEventHandler(this.OnCloseBtnClick);
            
            #line default
            #line hidden
            return;
            case 4:
            this.buildNumberBlock = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
