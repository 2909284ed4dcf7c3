/*
 * Splash window that shows the executing assembly's version and, optionally, a close button.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows;

namespace Galvolio.Windows
{
	/// <summary>
	/// Interaction logic for SplashWindow.xaml
	/// </summary>
	public partial class SplashWindow : Window
	{
		/// <summary>
		/// The parameterless form, which App uses, hides the close button.
		/// </summary>
		public SplashWindow() : this( false )
		{
		}

		public SplashWindow( bool showClose )
		{
			this.InitializeComponent();
			// In the designer, the button and version setup are skipped.
			if ( !DesignerProperties.GetIsInDesignMode( this ) )
			{
				if ( showClose )
					closeBtn.Visibility = Visibility.Visible;
				else
					closeBtn.Visibility = Visibility.Hidden;
				buildNumberBlock.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
			}
		}

		private void OnCloseBtnClick( object sender, RoutedEventArgs e )
		{
			this.Close();
		}
	}
}
