/*
 * Defines the Ax dimension module registered as DimContactPerson and exported for MEF discovery.
 * The constructor supplies file names and the ModuleNamespace string, with TranslationOptionsFile
 * assigned an empty string. The overrides return a fixed name, an empty description, a constant
 * not-deployed result and a per-instance colour.
 */
using RenveRex.Data.Module;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimContactPerson", ModuleID = "224", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimContactPerson : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// Assignments come after base(), so they override anything the base constructor set for
        /// these properties.
        /// </summary>
        public DimContactPerson() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Contact_Person.";
            this.AnalysisFile = "ContactPerson.xml";
            this.TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Contact Person";
            }
        }

        /// <summary>
        /// Backed by the color field, which starts at DarkBlue for each new instance.
        /// </summary>
        public override Color ModuleColor
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
            }
        }
    }
}
