/*
 * Keeps the list of media templates as an XML file in the application folder, seeded from a
 * default copy embedded as an application resource. Each template operation reloads the whole list
 * through GetTemplates, changes it in memory and rewrites the entire file through
 * SaveTemplatesFeed, so no copy held in a field is read back between calls. GetTemplates creates
 * the file from the defaults when it is absent, and when the file cannot be parsed it deletes it,
 * writes the defaults again and tells the user. LoadTemplates turns any read or deserialization
 * failure into a null result and resets two visibility flags on every loaded template. A Beta
 * region exposes the templates as an observable collection and builds a fixed list of sample media
 * elements.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using CYDANO.Shared.Data;
using CYDANO.Shared.Utilities;
using Client.Controls.StandardDialogs;

namespace Client.Data
{
    public class MediaProcessor
    {
        #region Variables
        /// <summary>
        /// Assigned only by GetMediaTemplates, with a fresh copy on each call; the other methods
        /// load from disk instead of reading it.
        /// </summary>
        ObservableCollection<MediaTemplate> templates;
        /// <summary>
        /// Created once per instance and never cleared, so each GetMediaElements call adds its
        /// entries to the same collection.
        /// </summary>
        ObservableCollection<CMediaElement> items = new ObservableCollection<CMediaElement>();
        #endregion

        /// <summary>
        /// Built by plain string concatenation, so the file name is appended directly to AppFolder
        /// with no separator inserted.
        /// </summary>
        string MediaTemplatesFilePath
        {
            get
            {
                return FileUtilities.AppFolder + "templates.cydano";
            }
        }
        /// <summary>
        /// Reads the embedded resource anew on every access and returns a new collection with
        /// IsDefault set on each entry. RestoreDefaultTemplates uses that flag to tell built-in
        /// entries from user ones.
        /// </summary>
        MediaTemplateCollection DefaultTemplates
        {
            get
            {
                Stream readStream = Application.GetResourceStream(new Uri("/Templates/templates.cydano", UriKind.Relative)).Stream;
                MediaTemplateCollection templates = LoadTemplates(readStream);
                foreach (MediaTemplate template in templates)
                {
                    template.IsDefault = true;
                }
                return templates;
            }
        }

        /// <summary>
        /// Loads the full list from disk and returns the first template whose Id equals the
        /// argument, or null when none matches.
        /// </summary>
        public MediaTemplate GetTemplate(string id)
        {
            MediaTemplateCollection templates = GetTemplates();

            var matches = from template in templates
                          where template.Id.Equals(id)
                          select template;

            if (matches.Count() > 0)
            {
                return matches.First();
            }
            else
                return null;
        }
        /// <summary>
        /// Appends without checking for an existing Id. With duplicates, GetTemplate returns the
        /// earlier entry and UpdateTemplate replaces only that one.
        /// </summary>
        public void AddTemplate(MediaTemplate template)
        {
            MediaTemplateCollection templates = GetTemplates();
            templates.Add(template);
            SaveTemplatesFeed(templates);
        }

        /// <summary>
        /// Replaces the file contents with exactly the given list and merges no defaults back in,
        /// so an empty list leaves a file with no templates.
        /// </summary>
        public void UpdateAllTemplates(IEnumerable<MediaTemplate> list)
        {
            MediaTemplateCollection templates = new MediaTemplateCollection();
            templates.AddRange(list);
            SaveTemplatesFeed(templates);
        }

        /// <summary>
        /// Replaces the first entry whose Id matches. When none matches, it throws with the
        /// template's title and leaves the file untouched.
        /// </summary>
        public void UpdateTemplate(MediaTemplate template)
        {
            MediaTemplateCollection templates = GetTemplates();
            bool updated = false;
            for (int i = 0; i < templates.Count; i++)
            {
                if (templates[i].Id.Equals(template.Id))
                {
                    templates[i] = template;
                    updated = true;
                    break;
                }
            }
            if (updated)
            {
                SaveTemplatesFeed(templates);
            }
            else
            {
                throw new InvalidOperationException(string.Format("Profile with the name \"{0}\" was not found", template.Title));
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file. The XML root element is named Templates
        /// through the XmlRoot attribute on MediaTemplateCollection.
        /// </summary>
        private void SaveTemplatesFeed(MediaTemplateCollection collection)
        {
            FileStream writeStream = new FileStream(MediaTemplatesFilePath, FileMode.Create, FileAccess.Write);
            XmlSerializer serializer = new XmlSerializer(typeof(MediaTemplateCollection));
            serializer.Serialize(writeStream, collection);
            writeStream.Close();
        }

        /// <summary>
        /// The file is seeded with the defaults before the load, so the first call on a new install
        /// returns the built-in templates.
        /// </summary>
        public MediaTemplateCollection GetTemplates()
        {
            if (!File.Exists(MediaTemplatesFilePath))
            {
                SaveTemplatesFeed(DefaultTemplates);
            }

            MediaTemplateCollection templates = LoadTemplates(MediaTemplatesFilePath);

            // Null here means the file exists but could not be deserialized. The file is replaced
            // by the defaults and reloaded, so any custom templates in it are lost. The message is
            // shown only after this recovery.
            if ((templates == null) && File.Exists(MediaTemplatesFilePath))
            {
                FileUtilities.DeleteFileSafely(MediaTemplatesFilePath);
                SaveTemplatesFeed(DefaultTemplates);
                templates = LoadTemplates(MediaTemplatesFilePath);

                CMessageBox.Current.Show("Unable to read the templates file. Existing templates will be deleted and replaced by default ones.", Constants.DIALOG_TITLE);
            }

            return templates;
        }
        /// <summary>
        /// The fresh defaults come first, followed by the current non-default entries in their
        /// existing order. For a file holding defaults A and B, with B edited, plus custom C, the
        /// result is A and B as stored in the resource, then C. The filter works only if IsDefault
        /// is written to and read back from the file.
        /// </summary>
        public void RestoreDefaultTemplates()
        {
            MediaTemplateCollection templates = DefaultTemplates;
            List<MediaTemplate> customTemplates = GetTemplates().Where(template => !(template.IsDefault)).ToList();
            templates.AddRange(customTemplates);
            SaveTemplatesFeed(templates);
        }

        /// <summary>
        /// Opens the file for reading; the Stream overload closes it on both success and failure.
        /// </summary>
        private MediaTemplateCollection LoadTemplates(string path)
        {
            FileStream readStream = new FileStream(path, FileMode.Open, FileAccess.Read);
            return LoadTemplates(readStream);
        }

        private MediaTemplateCollection LoadTemplates(Stream stream)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(MediaTemplateCollection));

            MediaTemplateCollection des_templats;
            try
            {
                // DTD processing is prohibited and there is no resolver, so a document containing
                // a DTD fails to read and ends in the catch block below.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                des_templats = (MediaTemplateCollection)deserializer.Deserialize(XmlReader.Create(stream, settings));

                // These two flags are set on every loaded template, so whatever values were saved
                // for them never carry over.
                foreach (MediaTemplate item in des_templats)
                {
                    item.CheckBoxIsOn = Visibility.Collapsed;
                    item.MediCheckBoxesAreVisible = Visibility.Visible;
                }

            }
            catch
            {
                // Any exception, such as malformed XML or a wrong root element, yields null after
                // the stream is closed. GetTemplates treats null as an unreadable file.
                stream.Close();
                return null;
            }
            stream.Close();
            return des_templats;
        }
        #region Beta
        /// <summary>
        /// Wraps the current templates in a new observable collection and also stores it in the
        /// field. Changes made to this collection are not saved to the file.
        /// </summary>
        public ObservableCollection<MediaTemplate> GetMediaTemplates()
        {

            templates = new ObservableCollection<MediaTemplate>(GetTemplates());
            return templates;
        }
       
        /// <summary>
        /// Appends 24 hard-coded entries, two identical blocks of twelve, all in the InProgress
        /// state. It returns the shared items collection, so a second call yields 48 entries.
        /// </summary>
        public ObservableCollection<CMediaElement> GetMediaElements()
        {
            items.Add(new CMediaElement() { ConversionProgress = 4, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video1.png"), Title = ("Memo 729") });
            items.Add(new CMediaElement() { ConversionProgress = 64, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Memo 721") });
            items.Add(new CMediaElement() { ConversionProgress = 25, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video1.png"), Title = ("Memo 722") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 720") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 723") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 724") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 725") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video1.png"), Title = ("Landscape 726") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 727") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 728") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video1.png"), Title = ("Landscape 729") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 730") });


            items.Add(new CMediaElement() { ConversionProgress = 4, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video1.png"), Title = ("Memo 729") });
            items.Add(new CMediaElement() { ConversionProgress = 64, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Memo 721") });
            items.Add(new CMediaElement() { ConversionProgress = 25, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video1.png"), Title = ("Memo 722") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 720") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 723") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 724") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 725") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video1.png"), Title = ("Landscape 726") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 727") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 728") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video1.png"), Title = ("Landscape 729") });
            items.Add(new CMediaElement() { ConversionProgress = 52, State = CMediaElement.ConversionState.InProgress, ImagePath = ("/Images/Video2.png"), Title = ("Landscape 730") });

            return items;
        }
       
        #endregion

    }

    /// <summary>
    /// Adds nothing to List, so the serializer writes each MediaTemplate as a child of the
    /// Templates root element.
    /// </summary>
    [XmlRoot("Templates")]
    public class MediaTemplateCollection : List<MediaTemplate>
    {
    }
}
