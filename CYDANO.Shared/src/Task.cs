/*
 * Models a processing task: a task id paired with a grid row id, a web or local source, a download
 * percentage and a list of output projections. Each MediaFileProjection describes one output file
 * with its own conversion settings and conversion progress. Only ConvertingPercents raises change
 * events. It signals a change to GuiProgress and then raises ProgressChanged, so subscribers see
 * the new percentage through either event.
 */
using System.Collections.Generic;
using CYDANO.Shared.Data.Gui;
using System.ComponentModel;
using System;

namespace CYDANO.Shared.Data
{
    public class Task
    {
        private int id;
        private int guiTaskId;
        private WebSource webSource;
        private LocalSource localSource;
        private List<MediaFileProjection> projections;
        /// <summary>
        /// Null means no download percentage has been set.
        /// </summary>
        private int? downloadingPercents;

        public int Id { get { return id; } set { id = value; } }
        public int GuiTaskId { get { return guiTaskId; } set { guiTaskId = value; } }
        public WebSource WebSource { get { return webSource; } set { webSource = value; } }
        public LocalSource LocalSource { get { return localSource; } set { localSource = value; } }
        /// <summary>
        /// Null until assigned; nothing here creates the list.
        /// </summary>
        public List<MediaFileProjection> Projections { get { return projections; } set { projections = value; } }
        public int? DownloadingPercents { get { return downloadingPercents; } set { downloadingPercents = value; } }
    }

    public class MediaFileProjection : INotifyPropertyChanged
    {
        private int id;
        private string fileName;
        private ConvertationSettings convertationSettings;
        private bool compleated;
        private int? convertingPercents;

        #region INotifyPropertyChanged implementation
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Raising is skipped when nothing is subscribed; handlers run synchronously on the
            // thread that set the property.
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        #endregion // INotifyPropertyChanged implementation

        public int Id { get { return id; } set { id = value; } }
        public string FileName { get { return fileName; } set { fileName = value; } }
        public ConvertationSettings ConvertationSettings { get { return convertationSettings; } set { convertationSettings = value; } }
        /// <summary>
        /// Setting this raises no event.
        /// </summary>
        public bool Compleated { get { return compleated; } set { compleated = value; } }

        public int? ConvertingPercents
        {
            get
            {
                return this.convertingPercents;
            }

            set
            {
                this.convertingPercents = value;
                // The notification names GuiProgress, the property derived from this one, not
                // ConvertingPercents. ProgressChanged follows, and both fire on every set, even
                // when the value is unchanged.
                this.OnPropertyChanged("GuiProgress");
                this.OnProgressChanged();
            }
        }

        public event EventHandler ProgressChanged;
        private void OnProgressChanged()
        {
            if (this.ProgressChanged != null)
                this.ProgressChanged(this, EventArgs.Empty);
        }

        public double GuiProgress
        {
            get
            {
                // Null becomes 0, for example before any progress is set; a value of 45 gives
                // 45.0.
                return !this.ConvertingPercents.HasValue ? 0 : this.ConvertingPercents.Value;
            }
        }

        public string TemplateId { get; set; }
    }
}
