/*
 * Builds the MDX statement that defines a named set on the current cube and a shorter string used
 * to look that statement up. The generated text is CREATE, optionally HIDDEN, then SET
 * CURRENTCUBE, the CalculatedMemberObjectNameQ() result, and the stored expression. An
 * ArgumentException raised while handling a name change does not propagate; it marks the object
 * Bad_Invalid with the exception message.
 */
using Microsoft.AnalysisServices;
using System;
using RenveRex.Model.Enums;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class MdxNamedSetObject : MdxCommandObjectBase
    {
        /// <summary>
        /// Sets start hidden, so CREATE HIDDEN SET is written unless Hidden is cleared.
        /// </summary>
        private bool _hidden = true;
        public bool Hidden
        {
            get => _hidden;
            set
            {
                _hidden = value;
                OnPropertyChanged(nameof(Hidden));
            }
        }

        [JsonConstructor]
        public MdxNamedSetObject()
        {
        }

        public MdxNamedSetObject(CubeObject parentCube, CustomizationType customizationType = CustomizationType.CustomMdxNamedSet) : base(
            parentCube, customizationType)
        {
            CalculatedMemberObjectName = string.Empty;
        }

        [JsonIgnore]
        public override string CommandType => "Set";

        internal override void OnCalculatedMemberObjectNameChanged()
        {
            try
            {
                base.OnCalculatedMemberObjectNameChanged();
            }
            catch (ArgumentException e)
            {
                RefreshObjectState(e.Message, CustomizationObjectState.Bad_Invalid);
            }
        }

        internal override void CreateCommandText()
        {
            // When Command is null, nothing is generated.
            if (Command != null)
            {
                var cmdText = "CREATE";
                if (Hidden) cmdText += " HIDDEN";
                // Example: Hidden true, expression E gives "CREATE HIDDEN SET CURRENTCUBE.<name>",
                // a newline, then "AS E;".
                cmdText += " SET CURRENTCUBE." +
                           CalculatedMemberObjectNameQ() + System.Environment.NewLine + "AS " +
                           CommandText + ";";
                Command.Text = cmdText;
            }
        }

        internal override string CommandLookUpString()
        {
            // Equals the generated text from "SET" up to the name, without the leading
            // CREATE/HIDDEN.
            return "SET CURRENTCUBE." + CalculatedMemberObjectNameQ();
        }
    }
}
