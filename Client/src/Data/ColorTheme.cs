namespace Client.Data
{
    /// <summary>
    /// One swatch of the colour palette: the colour dictionary it loads.
    /// </summary>
    public class ColorTheme
    {
        public string StylePath { get; set; }
    }
}
