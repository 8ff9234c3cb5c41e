/*
 * Sets up a dimension module with ID 94 and a single instance, exported for MEF composition; its
 * constructor names the deployment, process, analysis and translation-option XML files and a
 * namespace prefix for the base class, and it exposes a changeable display color that starts as
 * dark blue.
 */
using RenveRex.Data.Module;
using System;
using System.Linq;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimVendorCustomer", ModuleID = "94", InstanceType = InstanceType.Single, ModuleType = typeof(DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimVendorCustomer : DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor, kept separately by each instance.
        /// </summary>
        Color color = Colors.DarkBlue;

        /////////////////////////////////////////////////
        /// <summary>
        /// Constructor for Derived Classes
        /// </summary>
        /////////////////////////////////////////////////
        public DimVendorCustomer() : base()
        {
            // set Module specific attributes
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Vendor_Customer.";
            this.AnalysisFile = "VendorCustomer.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description
        {
            get
            {
                return @"";
            }
        }

        public override string Name
        {
            get
            {
                return "VendorCustomer";
            }
        }

        /// <summary>
        /// Always returns false, never null, even though the nullable return type would allow null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get
            {
                return color;
            }
            // Any assigned color replaces the dark-blue default for this instance only.
            set
            {
                color = value;
            }
        }
    }
}
