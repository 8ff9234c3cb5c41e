/*
 * Regenerates the wizard's cube and dimension files and model for one instance, choosing where
 * cubes and dimensions come from by the instance's target mode. Both public entry points gather
 * the cubes and dimensions, write their configuration files, and rebuild through private helpers
 * that delegate to the tabular model object or the analysis database object. GenerateAllCubes then
 * writes dimension and cube scripts. In tabular modes the tabular model is saved. The selected
 * process execution plan is reloaded last. All state comes from the one wizard data sources object
 * passed to the constructor.
 */
using System;
using System.Collections.Generic;
using RenveRex.Model;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Model.CustomizationModuleRepository.Core;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace RenveRex.Data.Wizard.Generator
{
    public class WizardGenerator
    {
        /// <summary>
        /// Shared by every step: Instance supplies the path and target mode passed to each
        /// FileHelper call, and DataSource holds both the tabular and the analysis database
        /// objects.
        /// </summary>
        private readonly WizardDataSources _wizDS;               

        /// <summary>
        /// Stores the reference as given, with no null check, so a null argument fails only when a
        /// method first reads it.
        /// </summary>
        public WizardGenerator(WizardDataSources wizardDataSources)
        {
            _wizDS = wizardDataSources;
        }
        #region Cubes
        /// <summary>
        /// Generate all cubes using configuration
        /// </summary>
        public void GenerateAllCubes()
        {            
            // Any exception stops all later steps, including the plan reload. A WizardException is
            // rethrown. Access and IO failures become ERROR_W12 and ERROR_W13, carrying the
            // original's message and InnerException. Any other exception type escapes unwrapped.
            try
            {
                // Tabular and PbiXmlaTom both read from the tabular database object; every other
                // mode reads the analysis database object, which supplies dimensions used on the
                // database and cubes to generate.
                IEnumerable<IDimensionObject> dimensionsUsedOnCubes = null;
                IEnumerable<ICubeObject> cubesUsed = null;
                //CASO TABULAR O POWER BI SEMPRE TABULAR
                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Tabular || _wizDS.Instance.InstanceTargetMode == InstanceTargetMode.PbiXmlaTom)
                {
                    //All dimensions used on tabular database
                    dimensionsUsedOnCubes = _wizDS.DataSource.TabularDatabaseObject.GetAllWizardDimensionObjects();
                    cubesUsed = _wizDS.DataSource.TabularDatabaseObject.GetAllCubesUsed();
                }
                else
                {
                    //All dimensions used on cubes
                    dimensionsUsedOnCubes = _wizDS.DataSource.AnalysisDatabaseObject.GetAllWizardDimensionObjectsUsedOnDb();
                    cubesUsed = _wizDS.DataSource.AnalysisDatabaseObject.GetAllCubesToGenerate();
                }

                // Cube configuration goes through SaveCubeConfiguration, so its failures arrive
                // already wrapped with that method's tag; a failure on one cube leaves later cubes
                // and all dimensions unwritten.
                foreach (var cube in cubesUsed)
                    SaveCubeConfiguration(cube);

                // Dimension configuration calls FileHelper directly rather than
                // SaveDimensionConfiguration, so errors here reach the outer catch without the
                // dimension name added.
                foreach (var dim in dimensionsUsedOnCubes)
                    FileHelper.SaveWizardDimensionConfigurationFile(_wizDS.Instance.InstancePath, dim, _wizDS.Instance.InstanceTargetMode);

                //CASO TABULAR O POWER BI SEMPRE TABULAR
                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Tabular)
                    RebuildAllCubesTabular(dimensionsUsedOnCubes);
                else if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.PbiXmlaTom)
                    RebuildAllCubesPbiXmlaEndpoint(dimensionsUsedOnCubes);
                else
                    RebuildMultiDim();
                
                // Scripts are written only after the rebuild for the current mode has returned.
                foreach (var dim in dimensionsUsedOnCubes)
                    FileHelper.SaveWizardDimensionScripts(_wizDS.Instance.InstancePath, dim, _wizDS.Instance.InstanceTargetMode);

                foreach (var cube in cubesUsed)
                    FileHelper.SaveWizardCubeScripts(_wizDS.Instance.InstancePath, cube, _wizDS.Instance.InstanceTargetMode);

                //CASO TABULAR O POWER BI SEMPRE TABULAR
                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Tabular || _wizDS.Instance.InstanceTargetMode == InstanceTargetMode.PbiXmlaTom)
                    FileHelper.SaveTabularModel(_wizDS.Instance.InstancePath, _wizDS.DataSource.TabularDatabaseObject.ModelObject);
                
                // Reached only when every write and the rebuild above succeeded.
                _wizDS.ReloadSelectedProcessExecutionPlan();
            }
            catch (WizardException exc) { throw exc; }
            catch (UnauthorizedAccessException exc) { throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "WizardGenerator.GenerateAllCubesScripts"); }
            catch (System.IO.IOException exc) { throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "WizardGenerator.GenerateAllCubesScripts"); }
        }
        /// <summary>
        /// Generate all cubes using cubes and dimensions in database. For now, enabled for tabular and analysis services
        /// </summary>
        public void GenerateAllCubesAnalysis()       
        {
            // Same gathering, configuration and rebuild steps as GenerateAllCubes, but it writes
            // no dimension or cube scripts and has no multidimensional rebuild branch, so outside
            // the two tabular modes only configuration files are written before the plan reload.
            try
            {
                IEnumerable<IDimensionObject> dimensionsUsedOnCubes = null;
                IEnumerable<ICubeObject> cubesUsed = null;
                //CASO TABULAR O POWER BI SEMPRE TABULAR
                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Tabular || _wizDS.Instance.InstanceTargetMode == InstanceTargetMode.PbiXmlaTom)
                {
                    //All dimensions used on tabular database
                    dimensionsUsedOnCubes = _wizDS.DataSource.TabularDatabaseObject.GetAllWizardDimensionObjects();
                    cubesUsed = _wizDS.DataSource.TabularDatabaseObject.GetAllCubesUsed();
                }
                else
                {
                    //All dimensions used on cubes
                    dimensionsUsedOnCubes = _wizDS.DataSource.AnalysisDatabaseObject.GetAllWizardDimensionObjectsUsedOnDb();
                    cubesUsed = _wizDS.DataSource.AnalysisDatabaseObject.GetAllCubesToGenerate();
                }

                foreach (var cube in cubesUsed)
                    SaveCubeConfiguration(cube);

                foreach (var dim in dimensionsUsedOnCubes)
                    FileHelper.SaveWizardDimensionConfigurationFile(_wizDS.Instance.InstancePath, dim, _wizDS.Instance.InstanceTargetMode);

                //CASO TABULAR O POWER BI SEMPRE TABULAR
                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Tabular)
                    RebuildAllCubesTabular(dimensionsUsedOnCubes);
                else if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.PbiXmlaTom)
                    RebuildAllCubesPbiXmlaEndpoint(dimensionsUsedOnCubes);

                //CASO TABULAR O POWER BI SEMPRE TABULAR
                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Tabular || _wizDS.Instance.InstanceTargetMode == InstanceTargetMode.PbiXmlaTom)
                    FileHelper.SaveTabularModel(_wizDS.Instance.InstancePath, _wizDS.DataSource.TabularDatabaseObject.ModelObject);
                
                _wizDS.ReloadSelectedProcessExecutionPlan();
            }
            catch (WizardException exc) { throw exc; }
            catch (UnauthorizedAccessException exc) { throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "WizardGenerator.GenerateAllCubesScripts"); }
            catch (System.IO.IOException exc) { throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "WizardGenerator.GenerateAllCubesScripts"); }
        }
               
        /// <summary>
        /// Rebuilds through the analysis database object, which takes no dimension list.
        /// </summary>
        private void RebuildMultiDim()
        {
            _wizDS.DataSource.AnalysisDatabaseObject.RebuildAllCubes();
        }

        /// <summary>
        /// The list defaults to null and is passed unchanged to the model's RebuildAllCubes; both
        /// callers here pass the gathered dimensions.
        /// </summary>
        private void RebuildAllCubesTabular(IEnumerable<IDimensionObject> dimensions = null )
        {            
            _wizDS.DataSource.TabularDatabaseObject.ModelObject.RebuildAllCubes(dimensions);            
        }

        /// <summary>
        /// Power BI XMLA mode uses the same tabular model object as Tabular but its separate
        /// RebuildAllCubesPbiXmla routine.
        /// </summary>
        private void RebuildAllCubesPbiXmlaEndpoint(IEnumerable<IDimensionObject> dimensions)
        {
            _wizDS.DataSource.TabularDatabaseObject.ModelObject.RebuildAllCubesPbiXmla(dimensions);
        }
        /// <summary>
        /// A null dimension is skipped silently. A WizardException keeps its code but gets the
        /// dimension name prefixed, e.g. BI4Name "Customer" gives "Dimension: Customer", a newline,
        /// then the original message; a blank name leaves the message as is. Any other exception
        /// type becomes ERROR_W15.
        /// </summary>
        private void SaveDimensionConfiguration(IDimensionObject dimObject)
        {
            if (dimObject != null)
            {
                try
                {
                    FileHelper.SaveWizardDimensionConfigurationFile(_wizDS.Instance.InstancePath, dimObject, _wizDS.Instance.InstanceTargetMode);
                }
                catch (WizardException exc) {
                    string msg = string.IsNullOrWhiteSpace(dimObject.BI4Name) ? exc.Message : "Dimension: " + dimObject.BI4Name + Environment.NewLine + exc.Message;
                    throw new WizardException(exc.Code, msg, exc.InnerException, "WizardGenerator.SaveDimensionConfiguration"); 
                }
                catch (UnauthorizedAccessException exc) { throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "WizardGenerator.SaveDimensionConfiguration"); }
                catch (System.IO.IOException exc) { throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "WizardGenerator.SaveDimensionConfiguration"); }
                catch (System.Exception exc) { throw new WizardException("ERROR_W15", exc.Message4BI(), exc.InnerException, "WizardGenerator.SaveDimensionConfiguration"); }
            }
        }

        /// <summary>
        /// Null cubes are skipped inside the try. A WizardException is re-raised with its own code
        /// but this method's tag; access, IO and any other failures map to ERROR_W12, ERROR_W13 and
        /// ERROR_W14.
        /// </summary>
        private void SaveCubeConfiguration(ICubeObject cubeObject)
        {
            try
            {
                if (cubeObject != null)
                {
                    FileHelper.SaveWizardCubeConfigurationFile(_wizDS.Instance.InstancePath, cubeObject);
                }
            }
            catch (WizardException exc) { throw new WizardException(exc.Code, exc.Message4BI(), exc.InnerException, "WizardGenerator.SaveCubeConfiguration"); }
            catch (UnauthorizedAccessException exc) { throw new WizardException("ERROR_W12", exc.Message4BI(), exc.InnerException, "WizardGenerator.SaveCubeConfiguration"); }
            catch (System.IO.IOException exc) { throw new WizardException("ERROR_W13", exc.Message4BI(), exc.InnerException, "WizardGenerator.SaveCubeConfiguration"); }
            catch (System.Exception exc) { throw new WizardException("ERROR_W14", exc.Message4BI(), exc.InnerException, "WizardGenerator.SaveCubeConfiguration"); }
        }

        #endregion
    }
}
