/*
 * Holds a calculation group table as TMSL table JSON text plus a command kind, and moves between
 * three forms: a TMSL script read by CreateFromTmslCommandScript, the JSON text in JsonTable, and
 * the live Table that Rebuild refreshes from that text. CreateTmslCommand turns the JSON back into
 * a script for a given database. Renaming adds a duplicate check against Parent on top of the
 * inherited name validation.
 */
using System;
using System.Collections.Generic;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using AsTabularJsonSerializer = Microsoft.AnalysisServices.Tabular.JsonSerializer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class TabularDimCalcGroupObject : CustomizationNamedMetadataObject
    {
        #region PROPERTIES
        public string JsonTable { get; set; }


        /// <summary>
        /// Defaults to Create; in this class only CreateFromTmslCommandScript or a direct
        /// assignment changes it.
        /// </summary>
        private TmslScriptCommandType _commandType = TmslScriptCommandType.Create;
        public TmslScriptCommandType CommandType
        {
            get { return _commandType; }
            set
            {
                _commandType = value;
                OnPropertyChanged("CommandType");
            }
        }


        [JsonIgnore]
        public CustomizationTabularDatabase Parent { get; set; }

        [JsonIgnore]
        public Table Table
        {
            get { return AnalyticalMetadataObject as Table; }
        }
        #endregion

        #region CONSTRUCTORS AND METHODS

        /// <summary>
        /// Used by deserialization; it requests a default analytical object with the "Table"
        /// argument, because the inherited SetPropertiesAfterJsonDeserialization dereferences the
        /// analytical object.
        /// </summary>
        [JsonConstructor]
        public TabularDimCalcGroupObject() : base()
        {
            CreateDefaultAnalyticalObject("Table");
        }

        public TabularDimCalcGroupObject(CustomizationTabularDatabase parent, List<int> availableLanguages, CustObjType customizationType = CustObjType.BI4DimFromCalculationGroup)
            : base(customizationType, availableLanguages)
        {
            // Parent is set before BI4Name because the name assignment runs the override's
            // duplicate check, which is skipped while Parent is null.
            Parent = parent;
            BI4Name = string.Empty;
        }


        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                string error;
                // Runs only after the base check has already applied the name to the analytical
                // object, so a duplicate name is still written there while the state becomes
                // Bad_Duplicated.
                if (Parent != null && !TabularValidators.CanAdd(Parent, this, out error))
                {
                    RefreshObjectState(error, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
                RefreshObjectState("", CustomizationObjectState.OK);
                return true;
            }
            return false;
        }


        public override void Rebuild()
        {
            // A fresh Table is read from the stored JSON, given BI4Name and copied into the live
            // Table before the base call reapplies description and annotation.
            var originalTable = AsTabularJsonSerializer.DeserializeObject(typeof(Table), JsonTable) as Table;
            originalTable.Name = BI4Name;
            TabularUtils.CloneToTableDimCalcGroup(originalTable, Table, false);
            base.Rebuild();
        }

        public void CreateFromTmslCommandScript(string tmslCommandScript)
        {
            JObject commands = JObject.Parse(tmslCommandScript);
            JToken first = commands.First;

            // The first top-level property name is the command. For {"createOrReplace": {"table":
            // {...}}}, CommandType becomes CreateOrReplace and JsonTable the inner table object;
            // any other name leaves CommandType unchanged.
            if (first.Path == "create")
            {
                CommandType = TmslScriptCommandType.Create;
            }
            else if (first.Path == "createOrReplace")
            {
                CommandType = TmslScriptCommandType.CreateOrReplace;
            }
            else if (first.Path == "delete")
            {
                CommandType = TmslScriptCommandType.Delete;
            }

            // Stores the JSON text of the "table" member under that command.
            JsonTable = commands[first.Path]["table"].ToString();
        }

        public string CreateTmslCommand(string databaseName)
        {
            var command = string.Empty;
            // Deserialized only to read the table name for the object reference, which therefore
            // comes from the JSON and not from BI4Name.
            var table = AsTabularJsonSerializer.DeserializeObject(typeof(Table), JsonTable) as Table;

            switch (CommandType)
            {
                case TmslScriptCommandType.Create:
                    command = "create";
                    break;
                case TmslScriptCommandType.CreateOrReplace:
                    command = "createOrReplace";
                    break;
                case TmslScriptCommandType.Delete:
                    command = "delete";
                    break;
                default:
                    break;
            }

            // JsonConvert.ToString quotes and escapes the names; for database Sales the object
            // part reads "database": "Sales".
            var json = "{" + Environment.NewLine
                + "   \"" + command + "\": {" + Environment.NewLine
                + "      \"object\": {" + Environment.NewLine
                + "          \"database\": " + JsonConvert.ToString(databaseName) + "," + Environment.NewLine
                + "          \"table\": " + JsonConvert.ToString(table.Name) + Environment.NewLine + "       }";

            // Delete scripts only name the object; the other commands also carry the full table
            // definition after it.
            if (CommandType != TmslScriptCommandType.Delete)
            {
                json += "," + Environment.NewLine + "\"table\": " + Environment.NewLine + JsonTable;
            }

            json += "  }" + Environment.NewLine + "}" + Environment.NewLine;

            return json;
        }

        /// <summary>
        /// Replaces the analytical object with a clone of the removed table, so the base rename
        /// that follows updates the copy instead of the table just removed.
        /// </summary>
        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            if (Table != null)
                AnalyticalMetadataObject = Table.Clone();
            base.OnAnalyticalComponentRemovedFromParentCollection();
        }

        #endregion
    }

}
