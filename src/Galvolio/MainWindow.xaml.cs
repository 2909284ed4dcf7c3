/*
 * The main window of a drawing program. It shows one DrawCanvas inside sketchHostViewer, bound to
 * the DocumentManager taken from ServiceBag, and runs the file, tool, skin, zoom and about
 * commands. Every path that replaces doc.Document (new, open, open recent) then calls
 * ShowSceneCanvas, which rebuilds the canvas. This is needed because the canvas binds to the
 * Document object itself and not through the manager. File operations keep App.RecentFiles and
 * RecentFilesMenu in step. Three tool windows are created on first use, owned by this window,
 * toggled by their commands and kept topmost only while this window is active.
 */
using System.Windows;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using System.IO;
using System;

using Galvolio.Controls.Editors;
using Galvolio.Managers;
using Galvolio.Managers.Documents;
using Galvolio.Windows;
using Galvolio.Properties;

using System.Collections.Generic;
using System.Windows.Controls;

namespace Galvolio
{
    public partial class MainWindow : Window
    {
        #region -- Private Fields --

        /// <summary>
        /// Replaced with a new instance by each CreateSceneCanvas call. The zoom handler checks it
        /// for null because it stays unset until the constructor shows the first document.
        /// </summary>
        private DrawCanvas m_drawCanvas;
        /// <summary>
        /// Shared application settings; ChangeSkin stores the chosen skin here and saves it.
        /// </summary>
        private readonly Settings m_appSettings = Settings.Default;

        /// <summary>
        /// Each tool window field is null until its Show method first creates the window. It is set
        /// back to null when that window closes, because a closed Window cannot be shown again.
        /// </summary>
        private ColorPanelEditorWindow m_brushEditorWindow; 
        private StrokeEditorWindow m_inkEditorWindow;
        private LayerEditorWindow m_layerEditorWindow;

        #endregion


        #region -- Public Methods & Operators --
        public MainWindow()
        {
            // Must run first: the recent-files menu, the viewer and settingsPanel used by the next
            // calls are created here.
            this.InitializeComponent();

            BuildRecentFilesMenu();

            // The document that App created before this window is shown straight away.
            ShowSceneCanvas(true);
        }
        #endregion



        #region -- Event Handlers --
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            App.MainParentWindow = this;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            // The prompt never sets e.Cancel, so the window closes whichever answer is given.
            PromptToSave();

            // Tool windows are closed before the main window finishes closing. Each Close raises
            // Closed, whose handler unhooks itself and clears the field.
            CloseToolWindows();
            base.OnClosing(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            // Topmost is set on the tool windows only while this window is active. Then they stay
            // above other programs' windows, and once the app loses focus they can drop behind
            // them.
            ActivateToolWindows(true);
            base.OnActivated(e);
        }

        protected override void OnDeactivated(EventArgs e)
        {
            ActivateToolWindows(false);
            base.OnDeactivated(e);
        }
        #endregion


        #region -- Windows Helpers --

        private void ActivateToolWindows(bool activate)
        {
            if (m_brushEditorWindow != null) m_brushEditorWindow.Topmost = activate;
            if (m_inkEditorWindow != null) m_inkEditorWindow.Topmost = activate;
            if (m_layerEditorWindow != null) m_layerEditorWindow.Topmost = activate;
        }

        /// <summary>
        /// Toggles on each call, as do the ink and layer methods below. The first call creates and
        /// shows the window, the next hides it, and the one after shows the same instance again.
        /// After the user closes it, the Closed handler clears the field and the next call builds a
        /// new window.
        /// </summary>
        private void ShowBrushEditorWindow()
        {
            // Create and configure editor window
            if (m_brushEditorWindow == null)
            {
                m_brushEditorWindow = new ColorPanelEditorWindow();
                m_brushEditorWindow.Owner = this;
                m_brushEditorWindow.Closed += this.OnEditorWindowClosed;
            }

            // Toggle visibility
            if (m_brushEditorWindow.IsVisible) m_brushEditorWindow.Hide();
            else m_brushEditorWindow.Show();
        }

        private void ShowInkEditorWindow()
        {
            // Create and configure editor window
            if (m_inkEditorWindow == null)
            {
                m_inkEditorWindow = new StrokeEditorWindow();
                m_inkEditorWindow.Owner = this;
                m_inkEditorWindow.Closed += this.OnEditorWindowClosed;
            }

            // Toggle visibility
            if (m_inkEditorWindow.IsVisible) m_inkEditorWindow.Hide();
            else m_inkEditorWindow.Show();
        }

        private void ShowLayerEditorWindow()
        {
            // Create and configure editor window
            if (m_layerEditorWindow == null)
            {
                m_layerEditorWindow = new LayerEditorWindow();
                m_layerEditorWindow.Owner = this;
                m_layerEditorWindow.Closed += this.OnEditorWindowClosed;
            }

            // Toggle visibility
            if (m_layerEditorWindow.IsVisible) m_layerEditorWindow.Hide();
            else m_layerEditorWindow.Show();
        }

        /// <summary>
        /// Picks the field by the sender's type; each branch unhooks the handler and clears the
        /// field so the next Show call builds a fresh window.
        /// </summary>
        private void OnEditorWindowClosed(object sender, EventArgs e)
        {
            if (sender is ColorPanelEditorWindow)
            {
                m_brushEditorWindow.Closed -= this.OnEditorWindowClosed;
                m_brushEditorWindow = null;
            }

            if (sender is StrokeEditorWindow)
            {
                m_inkEditorWindow.Closed -= this.OnEditorWindowClosed;
                m_inkEditorWindow = null;
            }

            if (sender is LayerEditorWindow)
            {
                m_layerEditorWindow.Closed -= this.OnEditorWindowClosed;
                m_layerEditorWindow = null;
            }
        }

        private void CloseToolWindows()
        {
            if (m_brushEditorWindow != null)
            {
                m_brushEditorWindow.Close();
                m_brushEditorWindow = null;
            }

            if (m_inkEditorWindow != null)
            {
                m_inkEditorWindow.Close();
                m_inkEditorWindow = null;
            }

            if (m_layerEditorWindow != null)
            {
                m_layerEditorWindow.Close();
                m_layerEditorWindow = null;
            }
        }
        #endregion



        #region -- Card Windows --
        private void ShowBrushEditor(object sender, ExecutedRoutedEventArgs e)
        {
            ShowBrushEditorWindow();
        }

        private void ShowLayerEditor(object sender, ExecutedRoutedEventArgs e)
        {
            ShowLayerEditorWindow();
        }

        private void ShowInkEditor(object sender, ExecutedRoutedEventArgs e)
        {
            ShowInkEditorWindow();
        }
        #endregion

        #region -- File Handling --
        private void BuildRecentFilesMenu()
        {
            // Rebuilt from scratch on each call in App.RecentFiles order, so the name most
            // recently moved to the front comes first. Each item shows only the file name and
            // carries the full path in CommandParameter, which OpenRecentFileClick reads back.
            RecentFilesMenu.Items.Clear();
            
            if (App.RecentFiles.Count > 0)
            {
                foreach (string filename in App.RecentFiles)
                {
                    MenuItem item = new MenuItem();
                    item.Header = System.IO.Path.GetFileName(filename);
                    item.CommandParameter = filename;
                    item.Click += this.OpenRecentFileClick;

                    RecentFilesMenu.Items.Add(item);
                }
            }
        }

        private void PromptToSave()
        {
            DocumentManager doc = ServiceBag.GetService<DocumentManager>();
            // No prompt at all when the document has no unsaved changes.
            if (!doc.Document.IsDirty) return;

            MessageBoxResult rs = MessageBox.Show(Properties.Resources.NotSavedMessage, Properties.Resources.NotSaved, MessageBoxButton.YesNo, MessageBoxImage.Warning);

            // Only Yes saves. A No, or a Save dialog closed without a name, returns with nothing
            // saved, and every caller carries on regardless.
            if (rs == MessageBoxResult.Yes)
            {
                CommonDialog saveDialog = new CommonDialog();
                saveDialog.InitialDirectory = DocumentManager.ApplicationFolderPath;
                saveDialog.Filter.Add(new FilterEntry(Properties.Resources.DocumentFiles, Properties.Resources.DocumentExtension));
                saveDialog.Filter.Add(new FilterEntry(Properties.Resources.AllFiles, Properties.Resources.AllExtension));
                saveDialog.Title = Properties.Resources.SaveAs;
                saveDialog.DefaultExtension = Properties.Resources.DefaultDocumentExtension;

                saveDialog.ShowSave();

                if (!string.IsNullOrEmpty(saveDialog.FileName))
                {
                    doc.SaveAs(saveDialog.FileName, doc.Document);
                    // Unlike the other save paths, this adds the name at the end and only when it
                    // is not yet listed, so an existing entry keeps its place.
                    if (!App.RecentFiles.Contains(doc.Document.Filename))
                    {
                        App.RecentFiles.Add(doc.Document.Filename);
                        BuildRecentFilesMenu();
                    }
                }
            }

        }
        #endregion


        #region -- Canvas Creation --
        private void CreateSceneCanvas()
        {
            // Destroy existing canvas
            if (m_drawCanvas != null)
            {
                m_drawCanvas = null;
            }

            if (m_drawCanvas == null)
            {
                // Because the field was cleared just above, a new DrawCanvas is always made here
                // and replaces the viewer's content.
                m_drawCanvas = new DrawCanvas();
                sketchHostViewer.Content = m_drawCanvas;
            }

            DocumentManager doc = ServiceBag.GetService<DocumentManager>();

            m_drawCanvas.Background = Brushes.White;
            // The size is read once from the document, which is why callers set the document's
            // size before calling ShowSceneCanvas.
            m_drawCanvas.Width = doc.Document.DocumentWidth;
            m_drawCanvas.Height = doc.Document.DocumentHeight;
            m_drawCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            m_drawCanvas.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            // Laid out before the bindings: the eraser snapshots the canvas at its size when the
            // mode binding activates it.
            sketchHostViewer.UpdateLayout();

            // Bindings
            Binding modeBinding = new Binding();
            // TwoWay with PropertyChanged writes canvas-side changes back at once. ToolSelection
            // sets CurrentDrawCanvasMode on the manager, and this binding carries it to the
            // canvas.
            modeBinding.Source = doc;
            modeBinding.Path = new PropertyPath("CurrentDrawCanvasMode");
            modeBinding.Mode = BindingMode.TwoWay;
            modeBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            m_drawCanvas.SetBinding(DrawCanvas.ModeProperty, modeBinding);

            Binding fillBinding = new Binding();
            fillBinding.Source = doc;
            fillBinding.Path = new PropertyPath("CurrentFillBrush");
            fillBinding.Mode = BindingMode.TwoWay;
            fillBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            m_drawCanvas.SetBinding(DrawCanvas.FillProperty, fillBinding);

            Binding strokeBinding = new Binding();
            strokeBinding.Source = doc;
            strokeBinding.Path = new PropertyPath("CurrentStrokeAttributes");
            strokeBinding.Mode = BindingMode.TwoWay;
            strokeBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            m_drawCanvas.SetBinding(DrawCanvas.StrokeAttributesProperty, strokeBinding);

            // This binding and the next use doc.Document itself as their source, not a path
            // through doc. After doc.Document is replaced they still point at the old document
            // until CreateSceneCanvas runs again.
            Binding layerBinding = new Binding();
            layerBinding.Source = doc.Document;
            layerBinding.Path = new PropertyPath("Layers");
            layerBinding.Mode = BindingMode.TwoWay;
            layerBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            m_drawCanvas.SetBinding(DrawCanvas.LayersProperty, layerBinding);

            Binding currentLayerBinding = new Binding();
            currentLayerBinding.Source = doc.Document;
            currentLayerBinding.Path = new PropertyPath("CurrentLayer");
            currentLayerBinding.Mode = BindingMode.TwoWay;
            currentLayerBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            m_drawCanvas.SetBinding(DrawCanvas.CurrentLayerProperty, currentLayerBinding);
        }

        private void ShowSceneCanvas(bool visible)
        {
            settingsPanel.SetBindings();
            CreateSceneCanvas();
            // Hidden keeps the canvas's layout space, unlike Collapsed; all calls in this class
            // pass true.
            if (visible) m_drawCanvas.Visibility = System.Windows.Visibility.Visible;
            else m_drawCanvas.Visibility = System.Windows.Visibility.Hidden;

            settingsPanel.InvalidateVisual();
            m_drawCanvas.InvalidateVisual();
        }
        #endregion


        #region -- Event Handlers --

        // File Commands
        private void OnNewDocument(object sender, ExecutedRoutedEventArgs e)
        {
            PromptToSave();
            DocumentManager doc = ServiceBag.GetService<DocumentManager>();


            // The dialog starts with the current document's size, DPI and name, so accepting it
            // unchanged makes a new document like the current one. Cancelling keeps the current
            // document.
            DocumentSizeWindow dlg = new DocumentSizeWindow();
            dlg.Owner = this;
            dlg.DocumentWidth = doc.Document.DocumentWidth;
            dlg.DocumentHeight = doc.Document.DocumentHeight;
            dlg.DocumentDpi = doc.Document.Dpi;
            dlg.DocumentName = doc.Document.Name;

            if (dlg.ShowDialog() == true)
            {
                // Size, DPI and name are set on the new document before ShowSceneCanvas, which
                // reads the size once when it builds the canvas.
                doc.Document = doc.NewDocument();
                doc.Document.DocumentWidth = dlg.DocumentWidth;
                doc.Document.DocumentHeight = dlg.DocumentHeight;
                doc.Document.Dpi = dlg.DocumentDpi;
                doc.Document.Name = dlg.DocumentName;

                // Example: with the name Sketch, the title becomes the app title, a spaced hyphen,
                // then Sketch.
                Title = string.Format("{0} - {1}", Properties.Resources.AppTitle, doc.Document.Name);
                ShowSceneCanvas(true);
            }
        }

        private void OnOpenDocument(object sender, ExecutedRoutedEventArgs e)
        {
            PromptToSave();

            CommonDialog openDialog = new CommonDialog();
            openDialog.InitialDirectory = DocumentManager.ApplicationFolderPath;
            openDialog.Filter.Add(new FilterEntry(Properties.Resources.DocumentFiles, Properties.Resources.DocumentExtension));
            openDialog.Filter.Add(new FilterEntry(Properties.Resources.AllFiles, Properties.Resources.AllExtension));
            openDialog.Title = Properties.Resources.Open;

            openDialog.ShowOpen();

            if (!string.IsNullOrEmpty(openDialog.FileName))
            {
                DocumentManager doc = ServiceBag.GetService<DocumentManager>();
                doc.Document = doc.Load(openDialog.FileName);

                // Moves the name to the front: with [a, b, c], opening c gives [c, a, b] and
                // opening d gives [d, a, b, c]. Nothing here caps the length.
                App.RecentFiles.Remove(doc.Document.Filename);
                App.RecentFiles.Insert(0, doc.Document.Filename);
                BuildRecentFilesMenu();
                // Cleared after loading so a freshly opened file does not trigger the save prompt.
                doc.Document.IsDirty = false;

                Title = string.Format("{0} - {1}", Properties.Resources.AppTitle, doc.Document.Name);
                ShowSceneCanvas(true);
            }
        }

        private void OnSaveDocument(object sender, ExecutedRoutedEventArgs e)
        {
            DocumentManager doc = ServiceBag.GetService<DocumentManager>();

            // An empty Filename means the document has never been saved, so Save falls through to
            // Save As.
            if (string.IsNullOrEmpty(doc.Document.Filename))
            {
                SaveDocumentAs(doc);
            }
            else
            {
                doc.Save(doc.Document);
                App.RecentFiles.Remove(doc.Document.Filename);
                App.RecentFiles.Insert(0, doc.Document.Filename);
                Title = string.Format("{0} - {1}", Properties.Resources.AppTitle, doc.Document.Name);
                BuildRecentFilesMenu();
            }
        }

        private void OnSaveDocumentAs(object sender, ExecutedRoutedEventArgs e)
        {
            SaveDocumentAs(ServiceBag.GetService<DocumentManager>());
        }

        /// <summary>
        /// Saves under the name chosen in the dialog; a cancelled dialog saves nothing.
        /// </summary>
        private void SaveDocumentAs(DocumentManager doc)
        {
            CommonDialog saveDialog = new CommonDialog();
            saveDialog.Filter.Add(new FilterEntry(Properties.Resources.DocumentFiles, Properties.Resources.DocumentExtension));
            saveDialog.Filter.Add(new FilterEntry(Properties.Resources.AllFiles, Properties.Resources.AllExtension));
            saveDialog.Title = Properties.Resources.SaveAs;
            saveDialog.DefaultExtension = Properties.Resources.DefaultDocumentExtension;

            saveDialog.ShowSave();

            if (!string.IsNullOrEmpty(saveDialog.FileName))
            {
                doc.SaveAs(saveDialog.FileName, doc.Document);
                App.RecentFiles.Remove(doc.Document.Filename);
                App.RecentFiles.Insert(0, doc.Document.Filename);
                BuildRecentFilesMenu();

                Title = string.Format("{0} - {1}", Properties.Resources.AppTitle, doc.Document.Name);
            }
        }

        /// <summary>
        /// Prints the canvas as it is shown, under the document's name.
        /// </summary>
        private void OnPrintDocument(object sender, ExecutedRoutedEventArgs e)
        {
            PrintDialog printDialog = new PrintDialog();
            if (printDialog.ShowDialog() == true)
            {
                printDialog.PrintVisual(m_drawCanvas, ServiceBag.GetService<DocumentManager>().Document.Name);
            }
        }

        private void OpenRecentFileClick(object sender, RoutedEventArgs e)
        {
            // This handler is attached to the recent-file items built by BuildRecentFilesMenu,
            // whose CommandParameter holds the full path.
            MenuItem item = (MenuItem)sender;
            string filename = item.CommandParameter as string;

            if (!string.IsNullOrEmpty(filename))
            {
                // The save prompt comes only once a stored path is present, before the current
                // document is replaced.
                PromptToSave();

                DocumentManager doc = ServiceBag.GetService<DocumentManager>();
                doc.Document = doc.Load(filename);

                App.RecentFiles.Remove(filename);
                App.RecentFiles.Insert(0, filename);
                BuildRecentFilesMenu();
                doc.Document.IsDirty = false;

                Title = string.Format("{0} - {1}", Properties.Resources.AppTitle, doc.Document.Name);

                ShowSceneCanvas(true);
            }
        }

        // Tools Commands
        private void ToolSelection(object sender, ExecutedRoutedEventArgs e)
        {
            DocumentManager doc = ServiceBag.GetService<DocumentManager>();
            string parameter = e.Parameter as string;

            // A null or unknown parameter falls to default and leaves the mode unchanged. A known
            // one reaches the canvas through the mode binding set in CreateSceneCanvas.
            switch (parameter)
            {
                case "Selection":
                    doc.CurrentDrawCanvasMode = DrawCanvasMode.Select;
                    break;
                case "Draw":
                    doc.CurrentDrawCanvasMode = DrawCanvasMode.Draw;
                    break;
                case "Erase":
                    doc.CurrentDrawCanvasMode = DrawCanvasMode.Erase;
                    break;
                default: break;
            }
        }
        
        // Tools Change skin
        private void ChangeSkin(object sender, ExecutedRoutedEventArgs e)
        {
            ResourceDictionary resDictionary = new ResourceDictionary(); 
            // The parameter must be a non-null relative URI of a compiled ResourceDictionary,
            // since new Uri throws on null. Replacing Application.Current.Resources drops every
            // resource set there before, and DynamicResource references pick up the new skin.
            resDictionary.MergedDictionaries.Add(Application.LoadComponent(new Uri(e.Parameter as string, UriKind.Relative)) as ResourceDictionary);
            
            Application.Current.Resources = resDictionary;

            // Stored as the same relative URI string and saved, so the choice is kept after the
            // app closes.
            m_appSettings.Skin = e.Parameter as string;
            m_appSettings.Save();
        }
        
        // About Command
        void OnAbout(object sender, ExecutedRoutedEventArgs e)
        {
            SplashWindow about = new SplashWindow(true);
            // Shown modeless, so the main window stays usable while it is open.
            about.Show();
        }

        // Zoom Command
        private void OnZoomValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Skips changes whose old value is 0 or less, such as a first assignment from the
            // default 0, and any change made before the canvas exists.
            if (e.OldValue > 0 && m_drawCanvas != null)
            {
                double currentZoom = e.NewValue;
                // Scales the canvas for layout: zoom 2 lays out an 800 by 600 canvas as 1600 by
                // 1200, giving the scroll viewer more range. Layout discards the translation part
                // of a LayoutTransform, so the centre arguments do not move the canvas.
                m_drawCanvas.LayoutTransform = new ScaleTransform(currentZoom, currentZoom, m_drawCanvas.ActualWidth / 2, m_drawCanvas.ActualHeight / 2);

                // Scrolls to half of each scrollable range; for example, a ScrollableWidth of 800
                // gives offset 400, putting the view at the canvas centre.
                sketchHostViewer.ScrollToHorizontalOffset(sketchHostViewer.ScrollableWidth / 2);
                sketchHostViewer.ScrollToVerticalOffset(sketchHostViewer.ScrollableHeight / 2);
            }

        }
        #endregion
    }
}
