/*
 * Base model for the analysis database items. It carries an ID used to match them with server
 * objects, a name and translation, state flags, and an image for the WPF views. Name, Translation,
 * IsNew, IsCustom and ImageSource raise property-change notifications so bound views refresh.
 */
namespace RenveRex.Model.General.AnalysisDatabase
{
    using RenveRex.Utility;
    using System.Collections.Generic;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Xml.Serialization;

    public class TalneLioObject : ViewModelBase<TalneLioObject>
    {
        private bool isEnabled = false;
        private ImageSource imageSource = null;
        private bool isAdded = false;
        private string name;
        protected string translation;
        private bool isNew;
        
        /// <summary>
        /// Some Unique ID to track if this object is duplicated or not
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Changing Name also raises Translation, because Translation falls back to Name when no
        /// translation is set.
        /// </summary>
        public string Name 
        { 
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(Translation));
            }
        }
        public bool IsEditable { get; set; }
        /// <summary>
        /// True if object is enabled to use in DataSource Editor
        /// False if object is disabled in DataSource Editor
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                // A custom object is always reported as enabled, whatever the stored isEnabled
                // value is. For that reason, IsCustom's setter also raises IsEnabled.
                return isAdded ? true : isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }
        public bool IsVisible { get; set; }

        [XmlIgnore]
        public ImageSource ImageSource
        {
            get { return imageSource; }
            set
            {
                imageSource = value;
                OnPropertyChanged(nameof(ImageSource));
            }
        }

        public TalneLioObject Parent { get; set; }

        public ImageSource CreateImage(string path)
        {
            BitmapImage bitmapTmp = new BitmapImage();
            bitmapTmp.BeginInit();
            bitmapTmp.UriSource = new System.Uri(string.Format("pack://application:,,,/{0}",path), System.UriKind.RelativeOrAbsolute);
            bitmapTmp.EndInit();
            bitmapTmp.Freeze();
            this.ImageSource = bitmapTmp;

            return bitmapTmp;
        }

        public bool IsNew 
        { 
            get
            {
                return isNew;
            }
            set 
            {
                isNew = value;
                OnPropertyChanged(nameof(IsNew));
            } 
        }

        public bool IsCustom 
        {
            get
            {
                return isAdded;
            }
            set
            {
                isAdded = value;
                OnPropertyChanged(nameof(IsCustom));
                OnPropertyChanged(nameof(IsEnabled));
            }
        }

        /// <summary>
        /// Translation is a functional property Which is used for holding values
        /// and/or control visibility and edit state
        /// </summary>
        public virtual string Translation 
        {
            get 
            {
                // Returns Name whenever the stored translation is null, empty or whitespace-only.
                return string.IsNullOrWhiteSpace(translation) ? Name : translation ;
            }
            set 
            {
                translation = value;
                OnPropertyChanged(nameof(Translation));
            } 
        }
        public virtual List<TalneLioObject> ChildItems { get; set; }
    }
}
