using CYDANO.Shared.Data.Gui;

namespace Client.Data
{
    /// <summary>
    /// The conversions one template (or the expert settings) asks for, with its hand-off actions.
    /// </summary>
    public class GUIConversionTask
    {
        public ConvertationSettings[] Conversions { get; set; }
        public string TemplateId { get; set; }
        public string TemplateName { get; set; }
        public MediaTemplate.AdditionalActions VideoAdditionalAction { get; set; }
        public MediaTemplate.AdditionalActions MusicAdditionalAction { get; set; }
        public MovieFinder.ExtendedFinder.Resolution PreferredDownloadResolution { get; set; }
    }
}
