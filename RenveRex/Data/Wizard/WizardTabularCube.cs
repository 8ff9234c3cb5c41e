/*
 * Carries out file-side cleanup for one selected tabular cube: deleting its scripts, and removing
 * a dimension from the tabular database object together with that dimension's scripts and
 * configuration file. File paths come from the instance's path and target mode, and files are
 * addressed by each object's generated id. Access and IO failures are rethrown as WizardException
 * with ERROR_W12 or ERROR_W13.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility;
using System;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace RenveRex.Data.Wizard
{
    internal class WizardTabularCube
    {
        /// <summary>
        /// Set once by the constructor and read by every method; none are checked for null at
        /// construction.
        /// </summary>
        private TabularCubeObject SelectedCube;
        private DataSource4Customization DataSource;
        private RalreTo Instance;
        private IWizardDataSources WizardDataSources;

        internal WizardTabularCube(RalreTo Instance, TabularCubeObject SelectedCube, DataSource4Customization DataSource, IWizardDataSources WizardDataSources)
        {
            this.WizardDataSources = WizardDataSources;
            this.SelectedCube = SelectedCube;
            this.DataSource = DataSource;
            this.Instance = Instance;
        }
        internal void ClearCubeScripts()
        {
            try
            {
                // Does nothing, not even the plan reload, when no cube is selected or its BI4Name
                // is null.
                if (SelectedCube != null && SelectedCube.BI4Name != null)
                {
                    FileHelper.DeleteWizardCubeScripts(Instance.InstancePath, SelectedCube.GenerateNamedObjectId(), Instance.InstanceTargetMode);
                    // The plan is reloaded only after the scripts were deleted without error.
                    WizardDataSources.ReloadSelectedProcessExecutionPlan();
                }
            }
            catch (WizardException exc) { throw new WizardException(exc.Code, exc.Message, exc.InnerException, exc.MethodName); }
            catch (UnauthorizedAccessException exc) { throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "ManageTabularCubeViewModel.ClearCubeScripts"); }
            catch (System.IO.IOException exc) { throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "ManageTabularCubeViewModel.ClearCubeScripts"); }
        }

        internal void DeleteDimension(TabularDimensionObject dimObject)
        {
            // Files are deleted only when the tabular database object reports the dimension
            // removed; a null dimension or a false result leaves scripts and configuration
            // untouched.
            if (dimObject != null && DataSource.TabularDatabaseObject.RemoveDimensionObject(dimObject))
                DeleteDimensionScriptsAndConfig(dimObject.GenerateNamedObjectId());
            
        }
        internal void ClearDimensionScripts(string dimId)
        {
            try
            {
                FileHelper.DeleteWizardDimensionScripts(Instance.InstancePath, dimId, Instance.InstanceTargetMode);
            }
            catch (UnauthorizedAccessException exc) { throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "ManageTabularCubeViewModel.ClearDimensionScripts"); }
            catch (System.IO.IOException exc) { throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "ManageTabularCubeViewModel.ClearDimensionScripts"); }
        }        
        internal void DeleteDimensionScriptsAndConfig(string dimId)
        {
            try
            {
                // Scripts are deleted before configuration, so a failure while clearing scripts
                // leaves the configuration file in place.
                ClearDimensionScripts(dimId);
                FileHelper.DeleteWizardDimensionConfigurationFile(Instance.InstancePath, dimId, Instance.InstanceTargetMode);                
            }
            catch (UnauthorizedAccessException exc) { throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "ManageTabularCubeViewModel.DeleteDimensionScriptsAndConfig"); }
            catch (System.IO.IOException exc) { throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "ManageTabularCubeViewModel.DeleteDimensionScriptsAndConfig"); }
        }
    }
}
