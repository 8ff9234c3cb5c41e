/*
 * Base for a customization database model: it keeps the customization data source passed at
 * construction and, once SetAnalysisDatabase is called, an Analysis Services Database that it
 * disposes along with itself. Derived classes supply the dimension listing and the translation
 * import and export by overriding the virtual hooks. ImportWizardTranslations hands each imported
 * entry, in order, to ImportWizardTranslation.
 */
using System;
using System.Collections.Generic;
using Microsoft.AnalysisServices.Core;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class CustomizationDatabaseCore : CustomizationObjectBase
    {
        #region private fields
        /// <summary>
        /// Null until SetAnalysisDatabase runs; Dispose releases it and clears it again.
        /// </summary>
        private Database _database = null;       
        #endregion

        #region properties
        public DataSource4Customization CustomizationDataSource { get; set; }

        protected Database Database => _database;

        /// <summary>
        /// Dotted translation paths in which each nested kind extends its parent's path by one
        /// segment, such as Cube, then Cube.MeasureGroup, then Cube.MeasureGroup.Measure.
        /// </summary>
        protected readonly string _cubeTransPath = "Cube";
        protected readonly string _measureGroupTransPath = "Cube.MeasureGroup";
        protected readonly string _baseMeasureTransPath = "Cube.MeasureGroup.Measure";
        protected readonly string _customMeasureTransPath = "Cube.MeasureGroup.CustomMeasure";
        protected readonly string _cubeDimFromFieldTransPath = "Cube.MeasureGroup.CubeDimFromField";
        protected readonly string _cubeDimFromOtherColumnTransPath = "Cube.MeasureGroup.CubeDimFromOtherColumn";
        protected readonly string _cubeDimFromOptionFieldTransPath = "Cube.MeasureGroup.CubeDimFromOptionField";
        protected readonly string _cubeDimFromTablesUnionTransPath = "Cube.MeasureGroup.CubeDimFromTablesUnion";
        protected readonly string _cubeDimFromTableTransPath = "Cube.MeasureGroup.CubeDimFromTable";
        protected readonly string _cubeDimCustomTransPath = "Cube.MeasureGroup.CubeDimCustom";

        protected readonly string _dimTransPath = "Dimension";       
        protected readonly string _dimAttTransPath = "Dimension.Attribute";
        protected readonly string _dimCustomAttTransPath = "Dimension.CustomAttribute";
        protected readonly string _dimHierarchyTransPath = "Dimension.Hierarchy";
        protected readonly string _dimLevelTransPath = "Dimension.Hierarchy.Level";

        #endregion

        public CustomizationDatabaseCore(DataSource4Customization datasource)
        {
            this.CustomizationDataSource = datasource;
        }

        /// <summary>
        /// The object takes ownership of the given database: Dispose will dispose whichever
        /// instance was set last.
        /// </summary>
        protected void SetAnalysisDatabase(Database database)
        {
            this._database = database;
        }

        protected override void Dispose(bool disposing)
        {
            // Nulling the field after disposing means a second Dispose call does not dispose the
            // database again.
            if (this._database != null)
                this._database.Dispose();

            this._database = null;

            base.Dispose(disposing);
        }

        #region methods
        /// <summary>
        /// Returns null in this base, so callers must handle null unless a derived class overrides
        /// it.
        /// </summary>
        public virtual IEnumerable<IDimensionObject> GetManageableDimensions()
        {
            return null; // implement in parent Instance Class
        }
        /// <summary>
        /// Throws if wizTranslations or its Translations collection is null; with the base
        /// ImportWizardTranslation each entry does nothing.
        /// </summary>
        public void ImportWizardTranslations(WizardTranslations wizTranslations)
        {

            foreach (var tt in wizTranslations.Translations)
                ImportWizardTranslation(tt);

        }
        protected virtual void ImportWizardTranslation(WizardTranslationObject wizTrans) { }

        /// <summary>
        /// Export all translations of all objects.
        /// </summary>
        /// <param name="languageCodes"></param>
        /// <returns></returns>
        public virtual WizardTranslations ExportWizardTranslations(List<int> languageCodes)
        {
            return null; // implement in child objects 
        }

        #endregion
    }

}
