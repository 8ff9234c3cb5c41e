/*
 * Keeps a cube's list of named boolean properties with captions, and finds, adds, removes or
 * changes them by name. Every lookup is an exact, case-sensitive match that acts on the first hit
 * only, so every stored Name must be non-null. XmlSerializer writes the list as a Properties
 * element of Property items.
 */
namespace RenveRex.Model.General
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    public class CubeProperties
    {
        private List<ModuleProperty> properties;
        private String cubeName;

        /// <summary>
        /// XmlSerializer needs this parameterless constructor; CubeName stays null until set.
        /// </summary>
        public CubeProperties()
        {
            this.properties = new List<ModuleProperty>();
        }
        public CubeProperties(String cubeName)
        {
            this.cubeName = cubeName;
            this.properties = new List<ModuleProperty>();
        }

        public string CubeName
        {
            get => this.cubeName;
            set => this.cubeName = value;
        }

        [XmlArray("Properties")]
        [XmlArrayItem("Property")]
        public List<ModuleProperty> Properties
        {
            get => this.properties;

            set => this.properties = value;
        }

        /// <summary>
        /// There is no duplicate check here, and the lookups below never reach a second entry with
        /// the same name.
        /// </summary>
        public void AddProperty(string propertyName, string propertyCaption, bool propertyValue)
        {
            this.properties.Add(new ModuleProperty(propertyName, propertyCaption, propertyValue));
        }

        public bool PropertyExist(string propertyName)
        {
            ModuleProperty _module = this.properties.FirstOrDefault(x => x.Name.Equals(propertyName));

            return _module != null;
        }

        public bool RemoveProperty(string propertyName)
        {
            ModuleProperty _module = this.Properties.FirstOrDefault(x => x.Name.Equals(propertyName));

            if (_module != null)
                return this.properties.Remove(_module);
            return false;
        }

        /// <summary>
        /// Returns true when the caption was written, which happens when the old one is null, empty
        /// or whitespace, or differs. Old 'Sales' to 'Sales' gives false; old '' to '' gives true.
        /// </summary>
        public Boolean ChangePropertyCaption(string propertyName, string propertyCaption)
        {
            ModuleProperty _module = this.Properties.FirstOrDefault(x => x.Name.Equals(propertyName));

            if (_module != null)
            {
                var hasChanged = String.IsNullOrWhiteSpace(_module.Caption) || !_module.Caption.Equals(propertyCaption);
                if (hasChanged)
                {
                    _module.Caption = propertyCaption;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Updates or inserts: '1' becomes true, and any other text or null becomes false. The
        /// caption is used only for a new entry, and the result is always true.
        /// </summary>
        public Boolean ChangePropertyValue(string propertyName, string propertyCaption,  string propertyValue)
        {
            ModuleProperty _module = this.Properties.FirstOrDefault(x => x.Name.Equals(propertyName));

            if (_module != null)
            {
                _module.Value = (propertyValue == "1" ? true : false);
            }
            else
            {
                Properties.Add(new ModuleProperty()
                {
                    Value = (propertyValue == "1" ? true : false),
                    Caption = propertyCaption,
                    Name = propertyName
                });
            }

            return true;
        }

        /// <summary>
        /// Null means no such property, which tells it apart from one stored as false.
        /// </summary>
        public Boolean? GetPropertyValue(string propertyName)
        {
            ModuleProperty _module = this.Properties.FirstOrDefault(x => x.Name.Equals(propertyName));

            if (_module == null)
                return null;

            return _module.Value;
        }
    }

    /// <summary>
    /// The parameterless constructor leaves name and caption null and value false.
    /// </summary>
    public class ModuleProperty
    {
        string name;
        string caption;
        bool value;

        public ModuleProperty()
        {

        }

        public ModuleProperty(string name, string caption, bool value)
        {
            this.name = name;
            this.value = value;
            this.caption = caption;
        }

        public string Name { get => this.name; set => this.name = value; }
        public string Caption { get => this.caption; set => this.caption = value; }

        public bool Value { get => this.value; set => this.value = value; }
    }
}
