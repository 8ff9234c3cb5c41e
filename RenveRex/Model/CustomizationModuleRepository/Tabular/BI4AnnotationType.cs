using System;
using System.ComponentModel;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    // Tabular (Customization) annotataions
    public enum BI4AnnotationType
    {
        // CustType
        [Description("BI4-Cust-Type")]
        CustType = 0,

        // ApplicationArea
        [Description("BI4-App-Area")]
        ApplicationArea = 1,

        // DimensionName
        [Description("BI4-Dim-Name")]
        DimensionName = 2,

        // GlobalDimName
        [Description("BI4-Global-Dim-Name")]
        GlobalDimName = 3,

        // ExtMeasureName
        [Description("BI4-Ext-Measure-Name")]
        ExtMeasureName = 4,

        // DwhDbName
        [Description("BI4-Dwh-Db-Name")]
        DwhDbName = 5,

        // DwhServerName
        [Description("BI4-Dwh-Server-Name")]
        DwhServerName = 6,

        // CalcTableSourceTable
        [Description("BI4-CalcTable-SourceTable")]
        CalcTableSourceTable = 7,
    }
}
