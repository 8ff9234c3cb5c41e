/*
 * Drives cube generation for a wizard by choosing dimension and cube sets from either the tabular
 * or the multidimensional database object, according to the instance target mode. It writes their
 * configuration files, rebuilds the cubes, then saves scripts and, for tabular-style targets, the
 * model. GenerateAllCubesAnalysis follows the same sequence but takes tabular dimensions from a
 * different query and writes no scripts. All state comes from the WizardDataSources given to the
 * constructor. Access and I/O failures are rewrapped as WizardException with codes ERROR_W12 and
 * ERROR_W13. After all steps succeed, the selected process execution plan is reloaded.
 */
#region using

using System;
using System.Collections.Generic;
using System.IO;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;

#endregion

namespace RenveRex.Data.Wizard
{
    /// <summary>
    /// Each call reads the current target mode, so changing the instance's mode between calls
    /// changes which branch runs.
    /// </summary>
    public class WizardGenerator
    {
        private readonly WizardDataSources _wizDS;

        public WizardGenerator(WizardDataSources wizardDataSources) { _wizDS = wizardDataSources; }

        /// <summary>
        /// Order matters: configuration files are written before the rebuild, and scripts only
        /// after it. The dimensions and cubes sequences are enumerated several times, so deferred
        /// queries returned by the database objects would be re-run in each loop.
        /// </summary>
        public void GenerateAllCubes()
        {
            try
            {
                IEnumerable<IDimensionObject> dimensions = null;
                IEnumerable<ICubeObject> cubes = null;

                // Any target mode other than the two tabular-style modes falls through to the
                // multidimensional database object.
                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                    _wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                {
                    dimensions = _wizDS.DataSource.TabularDatabaseObject.GetAllWizardDimensionObjects();
                    cubes = _wizDS.DataSource.TabularDatabaseObject.GetAllCubesUsed();
                }
                else
                {
                    dimensions = _wizDS.DataSource.AnalysisDatabaseObject.GetAllWizardDimensionObjectsUsedOnDb();
                    cubes = _wizDS.DataSource.AnalysisDatabaseObject.GetAllCubesToGenerate();
                }
                // SaveCubeConfiguration skips null cubes and adds its own error context, while
                // dimension files go straight to FileHelper, so null dimension entries are not
                // filtered here.
                foreach (var cubeObject in cubes)
                {
                    SaveCubeConfiguration(cubeObject);
                }
                foreach (var dimObject in dimensions)
                {
                    FileHelper.SaveWizardDimensionConfigurationFile(_wizDS.Instance.InstancePath, dimObject);
                }

                // Tabular and XMLA endpoint targets pass the dimension set to their own model
                // rebuild, and every other mode rebuilds the multidimensional cubes without a
                // dimension list.
                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular) { RebuildAllCubesTabular(dimensions); }
                else if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                {
                    RebuildAllCubesPbiXmlaEndpoint(dimensions);
                }
                else
                {
                    RebuildMultiDim();
                }

                foreach (var dimObject in dimensions)
                {
                    FileHelper.SaveWizardDimensionScripts(_wizDS.Instance.InstancePath, dimObject,
                        _wizDS.Instance.InstanceTargetMode);
                }

                foreach (var cubeObject in cubes)
                {
                    FileHelper.SaveWizardCubeScripts(_wizDS.Instance.InstancePath, cubeObject,
                        _wizDS.Instance.InstanceTargetMode);
                }

                // Only tabular-style targets persist the model object, and they do so after
                // scripts are written.
                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || _wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint) { FileHelper.SaveTabularModel(_wizDS.Instance.InstancePath, _wizDS.DataSource.TabularDatabaseObject.ModelObject); }


                // Reached only when no earlier step threw.
                _wizDS.ReloadSelectedProcessExecutionPlan();
            }
            catch (WizardException)
            {
                // Rethrowing unchanged keeps the codes and messages set deeper, for example by
                // SaveCubeConfiguration, from being replaced by the handlers below.
                throw;
            }
            catch (UnauthorizedAccessException ex)
            {
                // The new exception carries the caught exception's InnerException, not the caught
                // exception itself.
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".GenerateAllCubesScripts");
            }
            catch (IOException ex)
            {
                // Exceptions of any other type propagate unchanged, unlike in the private save
                // helpers, which map them to ERROR_W14 or ERROR_W15.
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".GenerateAllCubesScripts");
            }
        }

        /// <summary>
        /// For tabular-style targets, dimensions come from GetAllWizardDimensionObjectsUsedOnModel;
        /// for multidimensional targets only configuration files are written before the plan
        /// reload.
        /// </summary>
        public void GenerateAllCubesAnalysis()
        {
            try
            {
                IEnumerable<IDimensionObject> dimensions = null;
                IEnumerable<ICubeObject> cubes = null;

                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular ||
                    _wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                {
                    dimensions = _wizDS.DataSource.TabularDatabaseObject.GetAllWizardDimensionObjectsUsedOnModel();
                    cubes = _wizDS.DataSource.TabularDatabaseObject.GetAllCubesUsed();
                }
                else
                {
                    dimensions = _wizDS.DataSource.AnalysisDatabaseObject.GetAllWizardDimensionObjectsUsedOnDb();
                    cubes = _wizDS.DataSource.AnalysisDatabaseObject.GetAllCubesToGenerate();
                }
                foreach (var cubeObject in cubes)
                {
                    SaveCubeConfiguration(cubeObject);
                }
                foreach (var dimObject in dimensions)
                {
                    FileHelper.SaveWizardDimensionConfigurationFile(_wizDS.Instance.InstancePath, dimObject);
                }

                // There is no else branch, so multidimensional targets are not rebuilt here.
                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular) { RebuildAllCubesTabular(dimensions); }
                else if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                {
                    RebuildAllCubesPbiXmlaEndpoint(dimensions);
                }

                if (_wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || _wizDS.Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint) { FileHelper.SaveTabularModel(_wizDS.Instance.InstancePath, _wizDS.DataSource.TabularDatabaseObject.ModelObject); }


                _wizDS.ReloadSelectedProcessExecutionPlan();
            }
            catch (WizardException)
            {
                throw;
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".GenerateAllCubesScripts");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".GenerateAllCubesScripts");
            }
        }

        private void RebuildMultiDim() { _wizDS.DataSource.AnalysisDatabaseObject.RebuildAllCubes(); }

        /// <summary>
        /// Passes the dimension set to the tabular model's rebuild.
        /// </summary>
        private void RebuildAllCubesTabular(IEnumerable<IDimensionObject> dimensions = null) { _wizDS.DataSource.TabularDatabaseObject.ModelObject.RebuildAllCubes(dimensions); }

        private void RebuildAllCubesPbiXmlaEndpoint(IEnumerable<IDimensionObject> dimensions)
        {
            _wizDS.DataSource.TabularDatabaseObject.ModelObject.RebuildAllCubesPbiXmla(dimensions);
        }

        /// <summary>
        /// Null dimensions are skipped silently. A WizardException keeps its code and gains a
        /// dimension prefix when BI4Name is not blank, and any other unmatched failure becomes
        /// ERROR_W15.
        /// </summary>
        private void SaveDimensionConfiguration(IDimensionObject dimObject)
        {
            if (dimObject != null)
            {
                try
                {
                    FileHelper.SaveWizardDimensionConfigurationFile(_wizDS.Instance.InstancePath, dimObject);
                }
                catch (WizardException ex)
                {
                    // For BI4Name "Sales" and message "m", the new message is "Dimension: Sales",
                    // a newline, then "m".
                    string msg = string.IsNullOrWhiteSpace(dimObject.BI4Name)
                        ? ex.Message
                        : "Dimension: " + dimObject.BI4Name + Environment.NewLine + ex.Message;
                    throw new WizardException(ex.Code, msg, ex.InnerException, nameof(WizardGenerator) + ".SaveDimensionConfiguration");
                }
                catch (UnauthorizedAccessException ex)
                {
                    throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".SaveDimensionConfiguration");
                }
                catch (IOException ex)
                {
                    throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".SaveDimensionConfiguration");
                }
                catch (Exception ex)
                {
                    throw new WizardException("ERROR_W15", ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".SaveDimensionConfiguration");
                }
            }
        }

        /// <summary>
        /// Unlike the dimension variant, the null check sits inside the try, and a caught
        /// WizardException is rebuilt with its own code and Message4BI text.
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
            catch (WizardException ex)
            {
                throw new WizardException(ex.Code, ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".SaveCubeConfiguration");
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new WizardException("ERROR_W12", ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".SaveCubeConfiguration");
            }
            catch (IOException ex)
            {
                throw new WizardException("ERROR_W13", ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".SaveCubeConfiguration");
            }
            catch (Exception ex)
            {
                // Must stay last, because C# rejects a catch of Exception placed before the more
                // specific catches.
                throw new WizardException("ERROR_W14", ex.Message4BI(), ex.InnerException, nameof(WizardGenerator) + ".SaveCubeConfiguration");
            }
        }
    }
}
