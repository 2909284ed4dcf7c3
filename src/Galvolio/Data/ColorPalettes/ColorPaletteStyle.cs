using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows.Media;
using Galvolio.Properties;

namespace Galvolio.Data.ColorPalettes
{
    /// <summary>
    /// represents a single palette style and contains the various palette items
    /// </summary>
    public class ColorPaletteStyle : BindableObject
    {
        private string m_name;
        private ObservableCollection<ColorPaletteItem> m_paletteItems;

        /// <summary>
        /// reset palette to default system colors
        /// </summary>
        public static ColorPaletteStyle CreateDefaultColorPaletteStyle()
        {
            string name = Resources.DefaultPaletteStyleName;
            // Uses reflection over the public static properties of Colors, so the palette holds
            // every named system colour.
            List<PropertyInfo> propertyInfos =
                new List<PropertyInfo>(typeof(Colors).GetProperties());
            List<ColorPaletteItem> paletteItems =
                new List<ColorPaletteItem>();
            propertyInfos.ForEach(colorPropertyInfo =>
            {
                // Converts the property name back into a Color via ColorConverter, which accepts
                // known colour names.
                Color c = (Color)ColorConverter.ConvertFromString(
                    colorPropertyInfo.Name);
                paletteItems.Add(new ColorPaletteItem(c, colorPropertyInfo.Name));
            }
            );

            return new ColorPaletteStyle(name, paletteItems);
        }

        /// <summary>
        /// Initializes a new instance of ColorPaletteStyle.
        /// </summary>
        public ColorPaletteStyle()
        {
            m_name = Resources.DefaultPaletteStyleName;
            m_paletteItems = new ObservableCollection<ColorPaletteItem>();
        }

        /// <summary>
        /// Initializes a new instance of ColorPaletteStyle.
        /// </summary>
        /// <param name="name">Name of this color palette style.</param>
        /// <param name="paletteItems">palette items for this color palette style.</param>
        public ColorPaletteStyle(string name, IEnumerable<ColorPaletteItem> paletteItems)
        {
            m_name = name;
            m_paletteItems =
                new ObservableCollection<ColorPaletteItem>(
                    new List<ColorPaletteItem>(paletteItems));
        }

        /// <summary>
        /// Name of the color palette style.
        /// </summary>
        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                this.RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// Palette items for this color palette style.
        /// </summary>
        public ObservableCollection<ColorPaletteItem> PaletteItems
        {
            get
            {
                return m_paletteItems;
            }
            set
            {
                m_paletteItems = value;
                // Replacing the whole collection raises a change notification for PaletteItems;
                // edits within the collection are reported by the ObservableCollection itself.
                this.RaisePropertyChanged("PaletteItems");
            }
        }

        /// <summary>
        /// This will clone and return a copy of this <see cref="ColorPaletteStyle"/>.
        /// </summary>
        /// <returns>
        /// Cloned and copy of this <see cref="ColorPaletteStyle"/>.
        /// </returns>
        public ColorPaletteStyle Clone()
        {
            // The parameterless constructor sets Name to the default resource name, so this
            // instance's Name is copied after it.
            ColorPaletteStyle colorPaletteStyle = new ColorPaletteStyle();
            colorPaletteStyle.Name = m_name;
            foreach (ColorPaletteItem colorPaletteItem in this.m_paletteItems)
            {
                // Each item is cloned as well, so editing the copy leaves this palette unchanged.
                colorPaletteStyle.PaletteItems.Add(colorPaletteItem.Clone());
            }
            return colorPaletteStyle;
        }
    }
}
