/*
 * Keeps a list of recently opened file paths in an XML file under the user's personal folder, and
 * drives startup and exit. OnStartup shows a splash window, applies the saved skin, creates the
 * application folder, loads the list, gives the document manager a new empty document, and then
 * shows the main window before closing the splash. OnExit writes the list back. SaveRecentFiles
 * writes into the folder that OnStartup creates.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Windows;
using Galvolio.Managers;
using Galvolio.Windows;

namespace Galvolio
{
	public partial class App : Application
	{
		/// <summary>
		/// The path is the personal folder, then the ApplicationFolderName setting, then
		/// RecentFiles.xml.
		/// </summary>
		private static readonly string RecentFilesFilePath =
			Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ),
			              Path.Combine( Galvolio.Properties.Settings.Default.ApplicationFolderName, "RecentFiles.xml" ) );

		#region Recent Files

		/// <summary>
		/// This stays null until LoadRecentFiles runs, because only that method assigns it.
		/// </summary>
		public static StringCollection RecentFiles { get; private set; }
		public static Window MainParentWindow { get; set; }

		public static void LoadRecentFiles()
		{
			if ( File.Exists( RecentFilesFilePath ) )
			{
				var ser = new System.Xml.Serialization.XmlSerializer( typeof ( StringCollection ) );
				// DTD declarations are skipped and no external resources are resolved while the
				// list is read.
				var readerSettings = new System.Xml.XmlReaderSettings
				                     	{
				                     		DtdProcessing = System.Xml.DtdProcessing.Ignore,
				                     		XmlResolver = null
				                     	};
				using ( var stream = new StreamReader( RecentFilesFilePath ) )
				using ( var reader = System.Xml.XmlReader.Create( stream, readerSettings ) )
				{
					RecentFiles = (StringCollection)ser.Deserialize( reader );
				}
				// The loop walks backward so that RemoveAt never shifts an entry that has not been
				// checked yet.
				for ( var i = RecentFiles.Count - 1; i >= 0; i-- )
				{
					if ( !File.Exists( RecentFiles[ i ] ) ) RecentFiles.RemoveAt( i );
				}
				var settings = Galvolio.Properties.Settings.Default;
				// The list is trimmed from its end. With 7 entries and a limit of 5, index 5 is
				// removed twice, which leaves the first five entries.
				while ( RecentFiles.Count > settings.NumberOfRecentFiles )
					RecentFiles.RemoveAt( settings.NumberOfRecentFiles );
			}
			else
			{
				RecentFiles = new StringCollection();
			}
		}

		public static void SaveRecentFiles()
		{
			var ser = new System.Xml.Serialization.XmlSerializer( typeof ( StringCollection ) );
			// This overwrites the file and needs the application folder to exist.
			using ( var writer = new StreamWriter( RecentFilesFilePath ) )
			{
				ser.Serialize( writer, RecentFiles );
			}
		}

		#endregion

		protected override void OnStartup( StartupEventArgs e )
		{
			SplashWindow splash = new SplashWindow();
			splash.Show();

			// The application ends when whichever window is MainWindow closes.
			ShutdownMode = ShutdownMode.OnMainWindowClose;

			//ensure application folder exist
			var settings = Galvolio.Properties.Settings.Default;
			// The skin chosen last time replaces the default one that App.xaml merges.
			if ( !string.IsNullOrEmpty( settings.Skin ) )
				Resources = (ResourceDictionary)LoadComponent( new Uri( settings.Skin, UriKind.Relative ) );
			var path = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.Personal ),
			                         settings.ApplicationFolderName );
			if ( !Directory.Exists( path ) )
			{
				Directory.CreateDirectory( path );
			}

			LoadRecentFiles();

			//create a new empty document
			var mgr = ServiceBag.GetService<Managers.Documents.DocumentManager>();
			// This runs before the main window is built, so a document already exists when it is.
			mgr.Document = mgr.NewDocument();


			base.OnStartup( e );
			// The splash was the first window created, so until this line it is the main window;
			// closing the splash at the end would otherwise end the application.
			MainWindow = new MainWindow();
			MainWindow.Show();

			splash.Close();
		}

		protected override void OnExit( ExitEventArgs e )
		{
			// Paths that were removed or trimmed at load time are not written back.
			SaveRecentFiles();
			base.OnExit( e );
		}
	}
}
