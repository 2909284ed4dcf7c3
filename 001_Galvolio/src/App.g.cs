#pragma warning disable 1591

namespace Galvolio {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
        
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
            System.Uri resourceLocater = new System.Uri("/Galvolio;component/app.xaml", System.UriKind.Relative);
            System.Windows.Application.LoadComponent(this, resourceLocater);
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.STAThreadAttribute()]
        public static void Main() {
            Galvolio.App app = new Galvolio.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}

#pragma warning restore 1591
