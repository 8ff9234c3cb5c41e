/*
 * Contract for a SQL table used in stage modelling: its names and alias, its columns with lookup
 * by name, its relations to other ISqlTable instances, and the source object behind it.
 */
using System.Collections.Generic;

using RenveRex.Model;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public interface ISqlTable
    {
        bool IsMainTable { get; set; }
        string TableAlias { get; set; }
        string FullTableName();
        string TableAliasQ();
        string TableNameOriginal();
        StageColumnObject GetColumnByName(string columnName, bool lettersOnly = false);

        SourceObjectBase SourceTable { get; set; }
        List<StageColumnObject> Columns { get; }
        List<StageTableRelation<ISqlTable, StageColumnObject>> TableRelations { get; }
        string TableName();
        void AddColumn(StageColumnObject stageColumn);
    }
}
