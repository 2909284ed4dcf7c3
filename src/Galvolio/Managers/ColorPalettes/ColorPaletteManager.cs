using Galvolio.Data.ColorPalettes;

namespace Galvolio.Managers.ColorPalettes
{
    /// <summary>
    /// Holds the palette that the colour panel shows.
    /// </summary>
    public class ColorPaletteManager
    {
        private readonly ColorPalette m_colorPalette = ColorPalette.CreateDefaultColorPalette();

        public ColorPalette ColorPalette
        {
            get { return m_colorPalette; }
        }
    }
}
