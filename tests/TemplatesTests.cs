/*
 * Loads the templates file from the Client assembly's compiled resources and checks each
 * conversion in it against the choices GuiHelper offers. Each template's VideoSettings and
 * MusicSettings elements are deserialized straight into ConvertationSettings. Every conversion
 * must use a codec its format lists, plus a resolution, bitrate, frame rate, sample rate and
 * channel count listed by that codec's descriptor.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Linq;
using System.Xml.Serialization;
using Client.Data;
using CYDANO.Business.Helpers;
using CYDANO.Shared.Data.Gui;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Job 5's first step: the default templates shipped inside the Client assembly
    /// (pack resource /Templates/templates.cydano). Read as XML, since MediaTemplate holds WPF types.
    /// </summary>
    public class TemplatesTests
    {
        [Fact]
        public void ShippedTemplatesUseOnlyFormatsCodecsAndValuesGuiHelperOffers()
        {
            XDocument templates = XDocument.Load(ShippedTemplates());
            // Each template contributes its VideoSettings element and then its MusicSettings
            // element; XmlRootAttribute takes the element's own name because the elements are not
            // named ConvertationSettings.
            var conversions = templates.Root.Elements("MediaTemplate")
                .SelectMany(template => template.Elements("VideoSettings").Concat(template.Elements("MusicSettings")))
                .Select(element => (ConvertationSettings)new XmlSerializer(typeof(ConvertationSettings), new XmlRootAttribute(element.Name.LocalName)).Deserialize(element.CreateReader()))
                .ToList();

            // Exactly five conversions, in this order.
            Assert.Equal(new[] { FormatId.Iphone, FormatId.Ipad, FormatId.Ipod, FormatId.Avi, FormatId.Mp3 }, conversions.Select(conversion => conversion.FormatId).ToArray());
            foreach (ConvertationSettings conversion in conversions)
            {
                FormatDescriptor format = GuiHelper.GetFormat(conversion.FormatId);
                VideoSettings video = conversion.VideoSettings;
                // A format with no video codec list must carry VideoCodecId.NotSupported and skips
                // the video checks.
                if (format.SupportedVideoCodecs == null)
                {
                    Assert.Equal(VideoCodecId.NotSupported, video.CodecId);
                }
                else
                {
                    Assert.Contains(video.CodecId, format.SupportedVideoCodecs);
                    VideoCodecDescriptor videoCodec = GuiHelper.GetVideoCodec(video.CodecId);
                    Assert.Contains(video.Resolution, videoCodec.SupportedResolutions);
                    Assert.Contains(video.Bitrate, videoCodec.SupportedBitrates);
                    Assert.Contains(video.Framerate, videoCodec.SupportedFramerates);
                }
                AudioSettings audio = conversion.AudioSettings;
                Assert.Contains(audio.CodecId, format.SupportedAudioCodecs);
                AudioCodecDescriptor audioCodec = GuiHelper.GetAudioCodec(audio.CodecId);
                Assert.Contains(audio.Bitrate, audioCodec.SupportedBitrates);
                Assert.Contains(audio.SampleRate, audioCodec.SupportedSampleRates);
                Assert.Contains(audio.Channels, audioCodec.SupportedChannels);
            }
        }

        private static Stream ShippedTemplates()
        {
            var copy = new MemoryStream();
            // Client.g.resources holds the assembly's compiled resources, and the key is compared
            // in its lowercase form.
            using (var reader = new ResourceReader(typeof(HistoryItem).Assembly.GetManifestResourceStream("Client.g.resources")))
            {
                foreach (DictionaryEntry entry in reader)
                {
                    if ((string)entry.Key == "templates/templates.cydano")
                        ((Stream)entry.Value).CopyTo(copy);
                }
            }
            // The copy is rewound so XDocument.Load reads from the start; if no entry matched, the
            // stream stays empty and loading fails.
            copy.Position = 0;
            return copy;
        }
    }
}
