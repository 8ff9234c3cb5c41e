/*
 * Holds a measure built on a BaseMeasure, whose Operation setter rewrites Name and MDX and raises
 * change events for bound views. Serializer callbacks raise a flag while an instance is being
 * deserialized, so setting Operation then keeps the Name and MDX that were loaded. Outside that
 * span, "Custom" fills both from the base measure's name, and any other value blanks them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class ExtendedMeasure:  INotifyPropertyChanged
    { 
       
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(String propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        public BaseMeasure BaseMeasure { get; set; }
        public string Name { get; set; }
        private string _operation;
        /// <summary>
        /// True only between the OnDeserializing and OnDeserialized callbacks; without it, loading
        /// Operation after Name or MDX would overwrite them.
        /// </summary>
        private bool _deserializing;

        [OnDeserializing]
        private void OnDeserializingMethod(StreamingContext context)
        {
            _deserializing = true;
        }

        [OnDeserialized]
        private void OnDeserializedMethod(StreamingContext context)
        {
            _deserializing = false;
        }
        public string Operation
        {
            get
            {
                return _operation;
            }
            set
            {
                _operation = value;
                if (_deserializing)
                {
                    // Stored Name and MDX are kept as loaded.
                }
                else if (_operation == "Custom")
                {
                    // BaseMeasure must be set first; for a base measure named Sales this gives
                    // Name "Sales Custom" and MDX "[Measures].[Sales]".
                    Name = BaseMeasure.Name + " " + "Custom";
                    MDX = "[Measures].[" + BaseMeasure.Name + "]";
                   
                }
                else
                {
                    Name = "";
                    MDX = "";
                }
                OnPropertyChanged("Operation");
                // IsCustom is computed from Operation, so it is announced here too.
                OnPropertyChanged("IsCustom");
                OnPropertyChanged("MDX");
                OnPropertyChanged("Name");
            }
        }
        [JsonIgnore]
        public bool IsCustom
        {
            get
            {
                return Operation == "Custom";
            }
        }
        public string MDX { get; set; }
        public Dictionary<int, string> Translations = new Dictionary<int, string>();
    }
}
