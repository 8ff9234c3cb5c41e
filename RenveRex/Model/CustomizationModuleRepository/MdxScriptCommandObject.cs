/*
 * Wraps a free-form MDX script in a comment banner and uses that banner as the command's lookup
 * string. The banner names the CustomizationObjectDescription() result and the object name. As
 * with named sets, an ArgumentException during name-change handling is caught and turns the object
 * into Bad_Invalid with the exception message.
 */
using System;
using Microsoft.AnalysisServices;
using RenveRex.Model.Enums;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class MdxScriptCommandObject : MdxCommandObjectBase
    {
        [JsonConstructor]
        public MdxScriptCommandObject()
        {
        }

        public MdxScriptCommandObject(CubeObject parentCube,
            CustomizationType customizationType =
                CustomizationType.CustomMdxScriptCommand) : base(parentCube,
            customizationType)
        {
            CalculatedMemberObjectName = string.Empty;
        }

        /// <summary>
        /// The banner is rebuilt on each read, so both the generated text and the lookup string
        /// follow the current name.
        /// </summary>
        [JsonIgnore] private string CommandPrefix =>
            "///////////////////////////////////////////////////////////" +
            System.Environment.NewLine +
            "//" + CustomizationObjectDescription() + ": " +
            CalculatedMemberObjectName + System.Environment.NewLine +
            "///////////////////////////////////////////////////////////";

        [JsonIgnore] public override string CommandType => "Script";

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
            // There is no null check on Command here. CommandText is appended unchanged with no
            // terminator added.
            Command.Text = CommandPrefix + System.Environment.NewLine +
                           CommandText;
        }

        internal override string CommandLookUpString()
        {
            return CommandPrefix;
        }
    }
}
