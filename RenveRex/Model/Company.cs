using RenveRex.Utility;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace RenveRex.Model
{
    /// <summary>
    /// A company of a source database with the dimensions, countries and currencies read from it
    /// and the ones the user selected for the warehouse.
    /// </summary>
    public class Company : INotifyPropertyChanged
    {
        /// <summary>
        /// Most dimension slots a company holds.
        /// </summary>
        public const int MaxDimensions = 20;

        public event PropertyChangedEventHandler PropertyChanged;

        public Company()
        {
        }

        /// <summary>
        /// colour is the data source's System.Windows.Media.Color. Taken as object, because
        /// XmlSerializer reads every constructor's parameters and WPF is absent where the model is
        /// also used (Mono).
        /// </summary>
        public Company(string name, object color)
        {
            Name = name;
            Color = (System.Windows.Media.Color)color;
        }

        #region Properties

        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// The name as the source holds it, before invalid characters were replaced.
        /// </summary>
        public string OriginalName { get; set; } = string.Empty;
        public string CompanyShortName { get; set; } = string.Empty;
        public string DataSourceID { get; set; } = string.Empty;
        public bool IsCloudSource { get; set; }
        public int? CloudDataSourceID { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; Refresh(nameof(IsSelected)); }
        }

        public string CountryCode { get; set; } = string.Empty;
        public string CountryName { get; set; } = string.Empty;
        public string LocalCurrency { get; set; } = string.Empty;
        public string AdditionalCurrency { get; set; } = string.Empty;
        public string LanguageId { get; set; }

        // AX companies: company (DataAreaId), partition and the record id of the partition.
        public string CompanyCode { get; set; } = string.Empty;
        public string PartitionName { get; set; } = string.Empty;
        public string PartitionCode { get; set; } = string.Empty;
        public long PartitionRecId { get; set; }
        public long RecID { get; set; }
        public int? CompanyID { get; set; }
        public bool CompanyType { get; set; } = true;
        public bool IsInCompatibilityMode { get; set; }

        public int StartYear { get; set; }
        public int NumberOfYears { get; set; }

        /// <summary>
        /// Colour of the company's data source, kept as its "#AARRGGBB" text as there.
        /// </summary>
        private string _color = "#00FFFFFF";
        [XmlIgnore]
        public System.Windows.Media.Color Color
        {
            get { return (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(_color); }
            set { _color = value.ToString(); }
        }

        public ObservableCollection<CompanyObject> AllDimensions { get; set; } = new ObservableCollection<CompanyObject>();
        public ObservableCollection<CompanyObject> SelectedDimensions { get; set; } = new ObservableCollection<CompanyObject>();
        public ObservableCollection<CompanyObject> AllItemDimension { get; set; } = new ObservableCollection<CompanyObject>();
        public ObservableCollection<CompanyObject> SelectedItemDimensions { get; set; } = new ObservableCollection<CompanyObject>();
        public ObservableCollection<CompanyObject> AllCountries { get; set; } = new ObservableCollection<CompanyObject>();
        public SafeObservable<string> AllCurrencies { get; set; } = new SafeObservable<string>();

        /// <summary>
        /// The dimension pre-selected in the view.
        /// </summary>
        private CompanyObject _selectedDimension;
        [XmlIgnore]
        public CompanyObject SelectedDimension
        {
            get { return _selectedDimension; }
            set { _selectedDimension = value; Refresh(nameof(SelectedDimension)); }
        }

        #endregion

        #region Methods

        public void Refresh(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// AddDimension, AddCountry and AddCurrency take a code once, so that a source read again (an
        /// instance reopened) lists each code once.
        /// </summary>
        public void AddDimension(string index, string code, string name, string type, int backingEntityType = 0)
        {
            if (AllDimensions.Any(d => d.Code == code))
                return;
            AllDimensions.Add(new CompanyDimensionObject(index, code, name, type, this) { BackingEntityType = backingEntityType });
        }

        public void AddCountry(string index, string code, string name, string type)
        {
            if (AllCountries.Any(c => c.Code == code))
                return;
            AllCountries.Add(new CompanyObject(index, code, name, type, this));
        }

        public void AddCurrency(string code)
        {
            if (!AllCurrencies.Contains(code))
                AllCurrencies.Add(code);
        }

        /// <summary>
        /// Fills the dimension slots with empty placeholders (Type "-1") named "Dimension n" and
        /// "Item Dimension n", the names the Companies step reads as an empty slot and its name
        /// check accepts.
        /// </summary>
        public void SetCompanyDefaultDimensions()
        {
            SetDefaultSlots(SelectedDimensions, "Dimension", "Dimension ");
        }

        public void SetCompanyDefaultItemDimensions()
        {
            SetDefaultSlots(SelectedItemDimensions, "ItemDimension", "Item Dimension ");
        }

        private void SetDefaultSlots(ObservableCollection<CompanyObject> slots, string code, string name)
        {
            for (int i = slots.Count; i < MaxDimensions; i++)
                slots.Add(DefaultSlot(i, code, name));
        }

        /// <summary>
        /// The empty slot at the zero-based position; a dimension object as the source reads
        /// and deploy code casts every selected dimension to one.
        /// </summary>
        private CompanyObject DefaultSlot(int position, string code, string name)
        {
            return new CompanyDimensionObject((position + 1).ToString(), code + (position + 1), name + (position + 1), "-1", this);
        }

        /// <summary>
        /// Puts the dimension in the slot given by the zero-based index ("-1": the first empty
        /// slot). False when that slot already holds another dimension.
        /// </summary>
        public bool SelectDimension(CompanyObject dimension, string index)
        {
            if (SelectedDimensions.Any(d => d.Type != "-1" && d.Code == dimension.Code))
                return true;

            int position;
            if (!int.TryParse(index, out position) || position < 0)
                position = SelectedDimensions.ToList().FindIndex(d => d.Type == "-1");
            if (position < 0)
                position = SelectedDimensions.Count;
            if (position >= MaxDimensions)
                return false;

            while (SelectedDimensions.Count <= position)
                SelectedDimensions.Add(DefaultSlot(SelectedDimensions.Count, "Dimension", "Dimension "));
            if (SelectedDimensions[position].Type != "-1")
                return false;

            SelectedDimensions[position] = new CompanyDimensionObject((position + 1).ToString(), dimension.Code, dimension.Name, dimension.Type, this)
            {
                BackingEntityType = dimension.BackingEntityType,
                MappedObjectCode = dimension.MappedObjectCode
            };
            return true;
        }

        /// <summary>
        /// Empties the dimension's slot, keeping the positions of the others.
        /// </summary>
        public void DeselectDimension(CompanyObject dimension)
        {
            int position = SelectedDimensions.IndexOf(dimension);
            if (position < 0)
                return;
            SelectedDimensions[position] = DefaultSlot(position, "Dimension", "Dimension ");
        }

        public void SynchronizeSelectedDimensionIndexes()
        {
            for (int i = 0; i < SelectedDimensions.Count; i++)
            {
                SelectedDimensions[i].Index = (i + 1).ToString();
                SelectedDimensions[i].Company = this;
            }
        }

        public void CopyFrom(Company company)
        {
            IsSelected = company.IsSelected;
            CountryCode = company.CountryCode;
            CountryName = company.CountryName;
            LocalCurrency = company.LocalCurrency;
            AdditionalCurrency = company.AdditionalCurrency;
            LanguageId = company.LanguageId;
            StartYear = company.StartYear;
            NumberOfYears = company.NumberOfYears;
            IsInCompatibilityMode = company.IsInCompatibilityMode;
        }

        public void CopyDimensionsFrom(Company company)
        {
            company.CopyDimensionsTo(this);
        }

        public void CopyDimensionsTo(Company company)
        {
            company.SelectedDimensions = new ObservableCollection<CompanyObject>(SelectedDimensions.Select(d => d.Clone(company)));
            company.SelectedItemDimensions = new ObservableCollection<CompanyObject>(SelectedItemDimensions.Select(d => d.Clone(company)));
        }

        public Company Clone()
        {
            Company clone = (Company)MemberwiseClone();
            clone.PropertyChanged = null;
            CopyDimensionsTo(clone);
            clone.AllDimensions = new ObservableCollection<CompanyObject>(AllDimensions.Select(d => d.Clone(clone)));
            clone.AllItemDimension = new ObservableCollection<CompanyObject>(AllItemDimension.Select(d => d.Clone(clone)));
            clone.AllCountries = new ObservableCollection<CompanyObject>(AllCountries.Select(d => d.Clone(clone)));
            clone.AllCurrencies = new SafeObservable<string>(AllCurrencies);
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }

    /// <summary>
    /// One entry of a company list: a dimension, item dimension or country (Index, Code, Name and
    /// Type, "-1" marking an empty slot).
    /// </summary>
    [XmlInclude(typeof(CompanyDimensionObject))]
    public class CompanyObject
    {
        public CompanyObject()
        {
        }

        public CompanyObject(string index, string code, string name, string type, Company company)
        {
            Index = index;
            Code = code;
            Name = name;
            Type = type;
            Company = company;
        }

        public string Index { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Type { get; set; } = string.Empty;
        public string MappedObjectCode { get; set; } = string.Empty;
        public int BackingEntityType { get; set; }

        /// <summary>
        /// Owner; not stored, set again when the instance is read.
        /// </summary>
        [XmlIgnore]
        public Company Company { get; set; }

        public virtual CompanyObject Clone(Company company)
        {
            CompanyObject clone = (CompanyObject)MemberwiseClone();
            clone.Company = company;
            return clone;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A financial dimension of a company (AX), with the backing entity its values come from.
    /// </summary>
    public class CompanyDimensionObject : CompanyObject
    {
        public CompanyDimensionObject()
        {
        }

        public CompanyDimensionObject(string index, string code, string name, string type, Company company)
            : base(index, code, name, type, company)
        {
        }

        [XmlIgnore]
        public bool IsValid => !string.IsNullOrWhiteSpace(Code) && Type != "-1";
    }
}
