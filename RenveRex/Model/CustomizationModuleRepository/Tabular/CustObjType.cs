/*
 * Type tags, each paired with a description string such as BI4-CUBE. Values are explicit, from 0
 * to 50, so adding a member anywhere leaves existing numbers unchanged. Dimension kinds come in
 * parallel sets: the cube-dimension tags 6 to 11 and the dimension tags 12 to 16 share the
 * FromField, FromOtherColumn, FromOptionField, FromMultipleTables and FromTable endings.
 */
using System;
using System.ComponentModel;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public enum CustObjType
    {
        /// <summary>
        /// Standard is 0, the value of an uninitialised field, and has no Description, so a lookup
        /// by description text has nothing to match for it.
        /// </summary>
        Standard = 0,

        //Cube model
        [Description("BI4-MODEL")]
        BI4Model = 1,

        //Cube
        [Description("BI4-CUBE")]
        BI4Cube = 2,

        //FACT
        [Description("BI4-FACT")]
        BI4Fact = 3,

        //Base Measure
        [Description("BI4-BASE-MEAS")]
        BI4BaseMeasure = 4,

        //Custom Measure
        [Description("BI4-CUST-MEAS")]
        BI4CustomMeasure = 5,

        //Cube Dimension From Field
        [Description("BI4-CUBE-DIM-FROM-FIELD")]
        BI4CubeDimFromField = 6,

        //Cube Dimension From other column
        [Description("BI4-CUBE-DIM-FROM-OTHER-COLUMN")]
        BI4CubeDimFromOtherColumn = 7,

        //Cube Dimension From Option Field
        [Description("BI4-CUBE-DIM-FROM-OPTION-FIELD")]
        BI4CubeDimFromOptionField = 8,

        //Cube Dimension From Multiple Tables
        [Description("BI4-CUBE-DIM-FROM-MULTIPLE-TABLES")]
        BI4CubeDimFromMultipleTables = 9,

        //Cube Dimension From Table
        [Description("BI4-CUBE-DIM-FROM-TABLE")]
        BI4CubeDimFromTable = 10,

        //CUSTOM CUBE DIMENSION
        [Description("BI4-CUBE-DIM-CUSTOM")]
        BI4CubeDimCustom = 11,

        //DIMENSION FROM FIELD
        [Description("BI4-DIM-FROM-FIELD")]
        BI4DimFromField = 12,

        //DIMENSION FROM OTHER COLUMN
        [Description("BI4-DIM-FROM-OTHER-COLUMN")]
        BI4DimFromOtherColumn = 13,

        //DIMENSION FROM OPTION FIELD
        [Description("BI4-DIM-FROM-OPTION-FIELD")]
        BI4DimFromOptionField = 14,

        //DIMENSION FROM MULTIPLE TABLES
        [Description("BI4-DIM-FROM-MULTIPLE-TABLES")]
        BI4DimFromMultipleTables = 15,

        //DIMENSION FROM TABLE
        [Description("BI4-DIM-FROM-TABLE")]
        BI4DimFromTable = 16,

        //Key Attribute
        [Description("BI4-KEY-ATT")]
        BI4KeyAttribute = 17,

        //Base Attribute
        [Description("BI4-BASE-ATT")]
        BI4BaseAttribute = 18,

        //Custom Attribute
        [Description("BI4-CUSTOM-ATT")]
        BI4CustomAttribute = 19,

        //HIERARCHY
        [Description("BI4-HIERARCHY")]
        BI4Hierarchy = 20,

        //LEVEL
        [Description("BI4-LEVEL")]
        BI4Level = 21,

        [Description("BI4-EXT-MEAS")]
        BI4ExtendedMeasure = 22,

        /// <summary>
        /// From here on the description prefixes vary: most stay BI4-, some use FW-, and a few,
        /// such as MANUAL-DIM (28), have no prefix, so code can't assume every description starts
        /// with BI4-.
        /// </summary>
        [Description("FW-DIM-DATE")]
        FrameworkDimDate = 23,

        [Description("BI4-DAX-MEAS")]
        BI4DaxMeasure = 24,

        [Description("BI4-DISP-FOLDER")]
        BI4DisplayFolder = 25,

        [Description("FW-LOCK")]
        FrameworkLocked = 26,

        [Description("BI4-QUERY-PARTITION")]
        BI4QueryPartition = 27,

        [Description("MANUAL-DIM")]
        ManualDimension = 28,

        [Description("FW-DIM-GLOBAL")]
        GlobalDimension = 29,

        [Description("FW-CUBE-DIM-GLOBAL")]
        GlobalCubeDimension = 30,

        [Description("FW-DIM-COMPANY")]
        FrameworkDimCompany = 31,

        /// <summary>
        /// Members 32 to 35 share the BI4-MG-COL- prefix and differ only in their endings: MEAS,
        /// DIM, GLOBAL-DIM and COMPANY-DIM. A test for BI4-MG-COL-DIM as a prefix catches only 33.
        /// </summary>
        [Description("BI4-MG-COL-MEAS")]
        BI4MeasGroupColumnOfMeasure = 32,

        [Description("BI4-MG-COL-DIM")]
        BI4MeasGroupColumnOfDimension = 33,

        [Description("BI4-MG-COL-GLOBAL-DIM")]
        BI4MeasGroupColumnOfGlobalDimension = 34,

        [Description("BI4-MG-COL-COMPANY-DIM")]
        BI4MeasGroupColumnOfCompanyDimension = 35,

        [Description("BI4-ROLE")]
        BI4ModelRole = 36,

        [Description("BI4-TABLE-PERMISSION")]
        BI4TablePermission = 37,

        [Description("BI4-COLUMN-PREMISSION")]
        BI4ColumnPermission = 38,

        [Description("LANVOTOR-SOURCE")]
        LanvoTorSource = 39,

        [Description("BI4-M-PARTITION")]
        BI4MPartition = 40,

        [Description("BI4-CALC-PARTITION")]
        BI4CalculatedPartition = 41,

        [Description("BI4-CALC-ATT")]
        BI4CalculatedAttribute = 42,

        [Description("BI4-PERSPECTIVE")]
        BI4Perspective = 43,

        [Description("BI4-PERSPECTIVE-TABLE")]
        BI4PerspectiveTable = 44,

        [Description("BI4-DIM-CALC-GROUP")]
        BI4DimFromCalculationGroup = 45,

        /// <summary>
        /// This description begins with the whole of BI4CubeDimFromTable's text, and
        /// BI4-DIM-FROM-TABLE (16) appears inside both. StartsWith or Contains matching can
        /// therefore return the wrong member; only an exact comparison separates 10, 16 and 46.
        /// </summary>
        [Description("BI4-CUBE-DIM-FROM-TABLE-UNUSED-ON-FACTS")]
        BI4CubeDimFromTableUnusedOnFacts = 46,

        [Description("FW-DIM-INSTANCE")]
        FrameworkDimInstance = 47,

        /// <summary>
        /// BI4DimFromEnum (48) has no cube-dimension counterpart among these members.
        /// </summary>
        [Description("BI4-DIM-FROM-ENUM")]
        BI4DimFromEnum = 48,

        /// <summary>
        /// Tables and columns, for which the translations window offers default captions.
        /// </summary>
        Tables = 49,
        /// <summary>
        /// Tables (49) and Columns (50), like Standard, carry no Description.
        /// </summary>
        Columns = 50
    }
}
