/*
 * Holds a named MDX command for a cube: its name, command text, AMO Command, parent cube, and a
 * flag for membership in the parent's collection. Setting the name raises a change notification,
 * then runs OnCalculatedMemberObjectNameChanged, which throws for a blank name. Subclasses extend
 * that handler. Rebuild delegates to CreateCommandText, which does nothing here and is filled in
 * by subclasses.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class MdxCommandObjectBase : CustomizationObjectModelComponentBase
    {
        private string _calculatedMemberObjectName;
        private string _commandText;
        public string CalculatedMemberObjectName
        {
            get
            {
                return _calculatedMemberObjectName;
            }
            set
            {
                // The field is stored and the change announced before validation runs, so a blank
                // name stays stored even when the setter throws.
                _calculatedMemberObjectName = value;
                OnPropertyChanged("CalculatedMemberObjectName");
                OnCalculatedMemberObjectNameChanged();
            }
        }
        private bool _isAddedInParentCollection;
        /// <summary>
        /// This hides, rather than overrides, the base class's virtual property. The value here is
        /// seen only through an MdxCommandObjectBase-typed reference; through a base-typed
        /// reference the base getter runs and gives false.
        /// </summary>
        public bool IsAddedInParentCollection { get { return _isAddedInParentCollection; } set { _isAddedInParentCollection = value; } }

        /// <summary>
        /// The MDX expression that is supposed to be parsable by the analytical model Engine.
        /// </summary>
        public string CommandText
        {
            get
            {
                return _commandText;
            }
            set
            {
                _commandText = value;
                OnPropertyChanged("CommandText");
            }
        }
        /// <summary>
        /// The analytical object's equivalent in the analytical model core.
        /// </summary>
        [JsonIgnore]
        public Command Command { get; set; }
        /// <summary>
        /// Specifies the type of the calculated object between:
        /// 1. Calculated Member Command;
        /// 2. Named Set Command;
        /// </summary>
        [JsonIgnore]
        public virtual string CommandType
        {
            get
            {
                return string.Empty;
            }
        }
        public CubeObject Parent { get; set; }

        [JsonConstructor]
        public MdxCommandObjectBase() : base()
        {
            Command = new Command();
        }
        public MdxCommandObjectBase(CubeObject parentCube, CustomizationType customizationType) : base(customizationType)
        {
            // Languages are taken from the parent cube before Parent is assigned.
            InitializeLanguagesFromParentComponentObject(parentCube);
            Parent = parentCube;
            Command = new Command();
        }


        public virtual void Rebuild()
        {
            CreateCommandText();
        }
        public void OnCalculatedObjectAddedToCube()
        {
            // These two methods keep the flag in step when the object is added to or removed from
            // the cube's collection.
            _isAddedInParentCollection = true;
        }
        public void OnCalculatedObjectRemovedFromCube()
        {
            _isAddedInParentCollection = false;
        }
        internal virtual void OnCalculatedMemberObjectNameChanged()
        {
            if (string.IsNullOrWhiteSpace(CalculatedMemberObjectName))
                throw new ArgumentException("The 'Name' property must be specified!");

            RefreshObjectState("", CustomizationObjectState.OK);
        }

        internal string CalculatedMemberObjectNameQ()
        {
            // Example: "Sales" gives "[Sales]", and null gives "". The name is wrapped as-is, so a
            // "]" inside it is not doubled.
            return CalculatedMemberObjectName != null ? $"[{CalculatedMemberObjectName}]" : string.Empty;
        }
        internal virtual void CreateCommandText() { }
        internal virtual string CommandLookUpString() { return null; }
        public override string ToString()
        {
            return CalculatedMemberObjectName;
        }
    }
}
