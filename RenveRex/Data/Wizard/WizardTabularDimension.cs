/*
 * Deletes the script and configuration files of one tabular dimension, addressed by the
 * dimension's generated id under the instance's path and target mode. Unlike the cube-level
 * delete, it does not remove the dimension from the tabular database object. Access and IO
 * failures are rethrown as WizardException with ERROR_W12 or ERROR_W13.
 */
using System;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;


namespace RenveRex.Data.Wizard
{
    public class WizardTabularDimension
    {
        private TabularDimensionObject DimensionObject { get; set; }
        private DataSource4Customization DataSource { get; set; }
        private RalreTo Instance { get; set; }
        private IWizardDataSources WizardDataSources { get; set; }

        internal WizardTabularDimension(RalreTo instance, TabularDimensionObject dimObjec, DataSource4Customization dataSource, IWizardDataSources wizardDataSources)
        {
            WizardDataSources = wizardDataSources;
            DimensionObject = dimObjec;
            DataSource = dataSource;
            Instance = instance;
        }

        /// <summary>
        /// Uses the dimension passed to the constructor; the id is generated from it at call time,
        /// so changes made to the object after construction are reflected.
        /// </summary>
        internal void DeleteDimension()
        {
            DeleteDimensionScriptsAndConfig(DimensionObject.GenerateNamedObjectId());
        }
        private void DeleteDimensionScriptsAndConfig(string dimId)
        {
            try
            {
                // Scripts are deleted first; an error there leaves the configuration file in
                // place.
                ClearDimensionScripts(dimId);
                FileHelper.DeleteWizardDimensionConfigurationFile(Instance.InstancePath, dimId, Instance.InstanceTargetMode);
            }
            catch (UnauthorizedAccessException exc) { throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "WizardTabularDimension.DeleteDimensionScriptsAndConfig"); }
            catch (System.IO.IOException exc) { throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "WizardTabularDimension.DeleteDimensionScriptsAndConfig"); }
        }

        private void ClearDimensionScripts(string dimId)
        {
            try
            {
                FileHelper.DeleteWizardDimensionScripts(Instance.InstancePath, dimId, Instance.InstanceTargetMode);
            }
            catch (UnauthorizedAccessException exc) { throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "WizardTabularDimension.ClearDimensionScripts"); }
            catch (System.IO.IOException exc) { throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "WizardTabularDimension.ClearDimensionScripts"); }
        }
    }
}
