/*
 * A templated WPF control that serves as a window's caption bar. Pressing the left button drags
 * the window, a double click toggles maximize, and the template's close, minimize and maximize
 * buttons act on the window once Loaded has wired them. The host is the control's TemplatedParent
 * cast to Window, so the drag and button handlers do nothing unless the control sits in a Window's
 * template. Title, Icon, WindowState and ResizeMode are dependency properties for the template to
 * bind to, and the button handlers write WindowState next to the window's own state.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;

namespace Galvolio.Controls
{
    public class TitleBar : Control
    {
        /// <summary>
        /// Template parts found by name in TitleBar_Loaded. Each stays null when the template has
        /// no part of that name, and MaxButton_Click also requires maxButton.
        /// </summary>
        private Button closeButton;
        private Button maxButton;
        private Button minButton;

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(TitleBar));
        public static readonly DependencyProperty IconProperty = DependencyProperty.Register("Icon", typeof(ImageSource), typeof(TitleBar));
        /// <summary>
        /// Registered without metadata, so it defaults to the enum's zero value,
        /// WindowState.Normal; ResizeMode below likewise starts at ResizeMode.NoResize.
        /// </summary>
        public static readonly DependencyProperty WindowStateProperty = DependencyProperty.Register("WindowState", typeof(WindowState), typeof(TitleBar));
        public static readonly DependencyProperty ResizeModeProperty = DependencyProperty.Register("ResizeMode", typeof(ResizeMode), typeof(TitleBar));

        public TitleBar()
        {
            // A Button marks its own left-button press as handled, so clicks on the template
            // buttons do not reach this handler and do not start a drag.
            this.MouseLeftButtonDown += this.OnTitleBarLeftButtonDown;
            this.MouseDoubleClick +=new System.Windows.Input.MouseButtonEventHandler(TitleBar_MouseDoubleClick);
            this.Loaded += new RoutedEventHandler(TitleBar_Loaded);
        }

        /// <summary>
        /// Makes WPF look up the style keyed by the TitleBar type, which supplies the template
        /// whose named buttons TitleBar_Loaded searches.
        /// </summary>
        static TitleBar()
        {
            // Default Style
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TitleBar), new FrameworkPropertyMetadata(typeof(TitleBar)));
        }

        #region -- Properties --
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public ImageSource Icon
        {
            get { return (ImageSource)GetValue(IconProperty); }
            set { SetValue(IconProperty, value); }
        }

        public WindowState WindowState
        {
            get { return (WindowState)GetValue(WindowStateProperty); }
            set { SetValue(WindowStateProperty, value); }
        }

        public ResizeMode ResizeMode
        {
            get { return (ResizeMode)GetValue(ResizeModeProperty); }
            set { SetValue(ResizeModeProperty, value); }
        }
        #endregion

        #region -- Private Methods --
        // Private Methods
        private void OnTitleBarLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Window window = this.TemplatedParent as Window;
            if (window != null)
            {
                window.DragMove();
            }
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = this.TemplatedParent as Window;
            if (window != null)
            {
                window.Close();
            }
        }

        private void MinButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = this.TemplatedParent as Window;
            if (window != null)
            {
                window.WindowState = WindowState.Minimized;
                // The control's WindowState follows the window only through these handlers;
                // changes made to the window any other way leave this property as it was.
                WindowState = WindowState.Minimized;
            }
        }


        private void MaxButton_Click(object sender, RoutedEventArgs e)
        {
            Window window = this.TemplatedParent as Window;
            if (window != null && maxButton != null)
            {                
                // Toggles: Maximized goes to Normal, while Normal and Minimized both go to
                // Maximized.
                if (window.WindowState == WindowState.Maximized)
                {
                    window.WindowState = WindowState.Normal;
                    WindowState = WindowState.Normal;
                }
                else
                {
                    window.WindowState = WindowState.Maximized;
                    WindowState = WindowState.Maximized;
                }
            }
        }

        private void TitleBar_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The title bar's double click reuses the maximize logic, so it toggles nothing when
            // the template has no btnMaximize.
            MaxButton_Click(sender, e);
        }

        private void TitleBar_Loaded(object sender, RoutedEventArgs e)
        {
            // The template parts can only be found after the template is applied, which is why
            // this runs on Loaded. A template without a part leaves that button null and unwired.
            // Loaded comes again after an unload, so each handler is taken off before it is added.
            closeButton = (Button)Template.FindName("btnClose", this);
            // Each direct cast lets a null through but throws if an element of that name is not a
            // Button.
            minButton = (Button)Template.FindName("btnMinimize", this);
            maxButton = (Button)Template.FindName("btnMaximize", this);

            if (closeButton != null) closeButton.Click -= this.CloseButton_Click;
            if (minButton != null) minButton.Click -= this.MinButton_Click;
            if (maxButton != null) maxButton.Click -= this.MaxButton_Click;
            if (closeButton != null) closeButton.Click += this.CloseButton_Click;
            if (minButton != null) minButton.Click += this.MinButton_Click;
            if (maxButton != null) maxButton.Click += this.MaxButton_Click;
        }
        #endregion
    }
}
