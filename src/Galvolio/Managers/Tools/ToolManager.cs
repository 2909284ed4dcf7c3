using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Markup;
using Galvolio.Controls.Editors;
using Galvolio.Data.Strokes;
using Galvolio.Data.Tools;
using Galvolio.Managers.Documents;
using Galvolio.Properties;

namespace Galvolio.Managers.Tools
{
    /// <summary>
    /// The user's tools, kept as XAML in the file that the ToolsPath setting names, or in
    /// Tools.xaml in the application folder when it is empty. Every change is saved at once.
    /// </summary>
    public class ToolManager
    {
        #region Fields

        private readonly List<Tool> m_availableTools;

        #endregion

        #region Constructors

        /// <summary>
        /// Without a tools file there is one tool for each canvas mode.
        /// </summary>
        public ToolManager()
        {
            m_availableTools = new List<Tool>();

            if (File.Exists(ToolsPath))
            {
                using (FileStream stream = File.OpenRead(ToolsPath))
                {
                    foreach (Tool tool in (ArrayList)XamlReader.Load(stream))
                    {
                        m_availableTools.Add(tool);
                    }
                }
            }
            else
            {
                foreach (DrawCanvasMode mode in Enum.GetValues(typeof(DrawCanvasMode)))
                {
                    m_availableTools.Add(new Tool(mode.ToString(), String.Empty, null, null, mode));
                }
            }
        }

        #endregion

        #region Properties

        public IList<Tool> AvailableTools
        {
            get { return m_availableTools; }
        }

        private static string ToolsPath
        {
            get
            {
                string path = Settings.Default.ToolsPath;
                return String.IsNullOrEmpty(path) ? Path.Combine(DocumentManager.ApplicationFolderPath, "Tools.xaml") : path;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A new tool from the current mode, fill and stroke attributes.
        /// </summary>
        public Tool Add()
        {
            DocumentManager documentManager = ServiceBag.GetService<DocumentManager>();
            StrokeAttributes strokeAttributes = documentManager.CurrentStrokeAttributes.Clone();
            Tool tool = new Tool(documentManager.CurrentDrawCanvasMode.ToString(), strokeAttributes.ToString(),
                                 strokeAttributes, documentManager.CurrentFillBrush.Clone(),
                                 documentManager.CurrentDrawCanvasMode);
            m_availableTools.Add(tool);
            Save();
            return tool;
        }

        public void Remove(Tool tool)
        {
            m_availableTools.Remove(tool);
            Save();
        }

        /// <summary>
        /// Puts the edited tool in the place of the one with its Id.
        /// </summary>
        public void Update(Tool tool)
        {
            int index = m_availableTools.FindIndex(item => item.Id == tool.Id);
            if (index >= 0)
                m_availableTools[index] = tool;
            Save();
        }

        /// <summary>
        /// The canvas takes the tool's mode, a copy of its stroke attributes, and its fill when it
        /// has one.
        /// </summary>
        public void ImplementTool(Tool tool)
        {
            DocumentManager documentManager = ServiceBag.GetService<DocumentManager>();
            documentManager.CurrentDrawCanvasMode = tool.Mode;
            documentManager.CurrentStrokeAttributes = tool.StrokeAttributes.Clone();
            if (tool.FillBrush != null)
                documentManager.CurrentFillBrush = tool.FillBrush;
        }

        private void Save()
        {
            using (StreamWriter writer = File.CreateText(ToolsPath))
            {
                XamlWriter.Save(new ArrayList(m_availableTools), writer);
            }
        }

        #endregion
    }
}
