/*
 * Holds a named, observable list of ColorPaletteStyle objects and raises a change notification
 * when Name or PaletteStyles is set. Palettes can be built empty, from a style sequence, or as a
 * default holding a single default style. They can also be copied deeply through Clone.
 */
using System.Xml.Schema;

using System.Collections.Generic;
using System.Collections.ObjectModel;

using Galvolio.Properties;

namespace Galvolio.Data.ColorPalettes
{
  public class ColorPalette : BindableObject
  {
    #region Static Methods

    public static ColorPalette CreateDefaultColorPalette()
    {
      string name = Resources.DefaultPaletteName;
      ColorPaletteStyle[] paletteStyles = new ColorPaletteStyle[] { ColorPaletteStyle.CreateDefaultColorPaletteStyle() };

      return new ColorPalette(name, paletteStyles);
    }

    #endregion

    #region Fields

    private string m_name;
    private ObservableCollection<ColorPaletteStyle> m_paletteStyles;

    #endregion

    #region .Ctor

    public ColorPalette()
    {
      m_name = Resources.DefaultPaletteName;
      m_paletteStyles = new ObservableCollection<ColorPaletteStyle>();
    }

    public ColorPalette(string name, IEnumerable<ColorPaletteStyle> paletteStyles)
    {
      m_name = name;
      // The sequence is copied into a new list, so later changes to the caller's sequence do not
      // affect the palette; a null sequence makes the List constructor throw
      // ArgumentNullException.
      m_paletteStyles = new ObservableCollection<ColorPaletteStyle>(new List<ColorPaletteStyle>(paletteStyles));
    }

    #endregion

    #region Public Properties

    public string Name
    {
      get
      {
        return m_name;
      }

      set
      {
        m_name = value;
        RaisePropertyChanged("Name");
      }
    }

    public ObservableCollection<ColorPaletteStyle> PaletteStyles
    {
      get
      {
        return m_paletteStyles;
      }

      // Setting this swaps in a whole new collection, so anyone watching the old collection's
      // CollectionChanged must rebind when the PaletteStyles notification arrives.
      set
      {
        m_paletteStyles = value;
        RaisePropertyChanged("PaletteStyles");
      }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Each style is cloned into a new collection, under this palette's name.
    /// </summary>
    public ColorPalette Clone()
    {
      ColorPalette clonedColorPalette = new ColorPalette();
      clonedColorPalette.Name = m_name;

      foreach (ColorPaletteStyle colorPaletteStyle in m_paletteStyles)
      {
        // Each style gets its own Clone, so editing a style in the copy leaves the original
        // palette unchanged.
        clonedColorPalette.PaletteStyles.Add(colorPaletteStyle.Clone());
      }

      return clonedColorPalette;
    }

    #endregion
  }
}
