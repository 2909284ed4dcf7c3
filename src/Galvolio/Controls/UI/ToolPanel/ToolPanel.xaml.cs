/*
 * Code-behind for a panel that lists drawing tools and lets the user add, remove, edit and pick
 * one. The displayed tool list is a copy of the ToolManager's available tools, so each add or
 * remove is applied both to the manager and to this copy. Routed command handlers wire the three
 * commands to the manager. The IsEditing flag switches between editing the selected tool and
 * committing it, and a selection change hands the chosen tool to ToolManager.ImplementTool.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using System.Collections.ObjectModel;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Galvolio.Managers;
using Galvolio.Managers.Tools;

using Galvolio.Data.Tools;

namespace Galvolio.Controls.UI.ToolPanel
{
    /// <summary>
    /// Interaction logic for ToolPanel.xaml
    /// </summary>
    public partial class ToolPanel : UserControl
    {
        #region Fields

        private readonly ToolManager m_toolManager;

        /// <summary>
        /// Backs Tools and holds the panel's own collection, which the constructor fills.
        /// </summary>
        public static readonly DependencyProperty ToolsProperty = DependencyProperty.Register(
            "Tools"
            , typeof(ObservableCollection<Tool>)
            , typeof(ToolPanel)
            );


        /// <summary>
        /// Flipped by OnEditTool; it defaults to false, meaning not editing.
        /// </summary>
        public static readonly DependencyProperty IsEditingProperty = DependencyProperty.Register(
            "IsEditing"
            , typeof(Boolean)
            , typeof(ToolPanel)
            , new PropertyMetadata(false)
        );


        public static readonly RoutedCommand AddToolCommand = new RoutedCommand("AddToolCommand", typeof(ToolPanel));

        public static readonly RoutedCommand RemoveToolCommand = new RoutedCommand("RemoveToolCommand", typeof(ToolPanel));

        public static readonly RoutedCommand EditToolCommand = new RoutedCommand("EditToolCommand", typeof(ToolPanel));

        #endregion


        #region Contructors

        public ToolPanel()
        {
            InitializeComponent();

            m_toolManager = ServiceBag.GetService<ToolManager>();

            // new ObservableCollection copies the manager's AvailableTools, so later changes to
            // one list do not appear in the other; the add and remove handlers update both.
            this.Tools = new ObservableCollection<Tool> (m_toolManager.AvailableTools);
        }

        #endregion

        #region Properties

        public ObservableCollection<Tool> Tools
        {
            set
            {
                SetValue(ToolsProperty, value);
            }

            get
            {
                return (ObservableCollection<Tool>)GetValue(ToolsProperty);
            }
        }
        #endregion


        #region Methods

        private void OnAddTool(object sender, ExecutedRoutedEventArgs e)
        {
            // A null result means no tool was created, so the list is left unchanged.
            Tool tool = m_toolManager.Add();
            if (tool != null)
            {
                Tools.Add(tool);
            }
        }


        private void OnRemoveTool(object sender, ExecutedRoutedEventArgs e)
        {
            if (mainView.SelectedItem == null)
                return;

            Tool selected = (Tool)mainView.SelectedItem;

            // The tool is removed from the manager first and then from the displayed collection,
            // so both lists stay in step.
            m_toolManager.Remove(selected);
            Tools.Remove(selected);
        }


        private void OnCanRemoveTool(object sender, CanExecuteRoutedEventArgs e)
        {
            // When mainView is null the command is reported as unavailable; otherwise it is
            // available exactly when an item is selected.
            if (Object.ReferenceEquals(mainView, null) == false)
            {
                if (mainView.SelectedItem != null)
                {
                    e.CanExecute = true;
                }
                else
                    e.CanExecute = false;


            }
            else
                e.CanExecute = false;
        }


        private void OnEditTool(object sender, ExecutedRoutedEventArgs e)
        {
            // Example: with IsEditing false, a call only sets it to true; with IsEditing true, the
            // selected tool is passed to ToolManager.Update and IsEditing becomes false.
            Boolean isEditing = (Boolean)GetValue(IsEditingProperty);
            if (isEditing)
           {
               m_toolManager.Update((Tool)mainView.SelectedItem);
           }

            SetValue(IsEditingProperty, !isEditing);

        }


        private void OnCanEditTool(object sender, CanExecuteRoutedEventArgs e)
        {
            if (Object.ReferenceEquals(mainView, null) == false)
            {
                if (mainView.SelectedItem != null)
                {
                    e.CanExecute = true;
                }
                else
                    e.CanExecute = false;


            }
            else
                e.CanExecute = false;
        }


        private void AddToolToListBox(Tool tool)
        {

            ListBoxItem item = new ListBoxItem();
            item.Padding = new Thickness(3, 8, 3, 8);
            // The tag stores the tool's Id, not the Tool object, so code that reads this tag gets
            // a Guid.
            item.Tag = tool.Id;

            Image image = new Image();
            image.Height = 16;
            image.Source = tool.Icon;


            TextBlock nameLabel = new TextBlock();
            nameLabel.Text = tool.Name;

            TextBlock nameLabelToolTip = new TextBlock();
            nameLabelToolTip.Text = tool.Name;

            TextBlock descriptionLabel = new TextBlock();
            descriptionLabel.Text = tool.Description;

            StackPanel itemPanel = new StackPanel();
            itemPanel.Children.Add(image);
            itemPanel.Children.Add(nameLabel);


            StackPanel itemToolTipPanel = new StackPanel();
            itemToolTipPanel.Children.Add(nameLabelToolTip);
            itemToolTipPanel.Children.Add(descriptionLabel);


            // The tooltip shows the name and description, while the item itself shows only the
            // icon and name.
            item.ToolTip = itemToolTipPanel;

            item.Content = itemPanel;
            mainView.Items.Add(item);

        }

        private void mainView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mainView.SelectedItem == null)
                return;

            // A cleared selection returns early above; any other selection is passed straight to
            // ImplementTool.
            Tool tool = (Tool)mainView.SelectedItem;
            m_toolManager.ImplementTool(tool);

        }
        #endregion
    }
}
