/*
 * Bindable palette entry that pairs a color with a text label; setting either property raises
 * PropertyChanged with that property's name. Constructors that take no description use the color's
 * ToString text as the label. Clone builds a separate item with the same values.
 */
using System;

using System.Windows.Media;

using System.ComponentModel;

namespace Galvolio.Data.ColorPalettes
{
    public class ColorPaletteItem : BindableObject
    {
        #region Fields

        private Color m_color;
        private String m_description;

        #endregion

        #region Constructors

        /// <summary>
        /// The default entry is black, labelled with black's ToString text.
        /// </summary>
        public ColorPaletteItem()
        {
            m_color = Colors.Black;
            m_description = m_color.ToString();
        }

        
        /// <summary>
        /// Routes through the brush overload, which reads the color back from the new brush.
        /// </summary>
        public ColorPaletteItem(Color color)
            : this(new SolidColorBrush(color), color.ToString())
        {
        }


        public ColorPaletteItem(Color color, String description)
        {
            m_color = color;
            m_description = description;
        }


        public ColorPaletteItem(SolidColorBrush brush)
            : this(brush.Color, brush.Color.ToString())
        {
        }


        public ColorPaletteItem(SolidColorBrush brush, String description)
            : this(brush.Color, description)
        {
        }

        #endregion

        #region Properties

        public Color Color
        {
            get
            {
                return m_color;
            }

            set
            {
                m_color = value;
                RaisePropertyChanged("Color");
            }
        }


        public String Description
        {
            get
            {
                return m_description;
            }

            set
            {
                m_description = value;
                RaisePropertyChanged("Description");
            }
        }



        #endregion


        #region Methods
        public ColorPaletteItem Clone()
        {
            // String.Clone returns the same instance, so both items share the label text until one
            // of them is reassigned.
            return new ColorPaletteItem(this.Color, (String)this.Description.Clone());
        }
        #endregion
    }
}
