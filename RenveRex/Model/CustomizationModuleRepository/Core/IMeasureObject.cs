/*
 * Measure bound to a stage column; it adds the OppositeSign and ZeroAsNull flags and a custom SQL
 * view expression to the base format and visibility.
 */
using System.Xml.Serialization;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IMeasureObject : IMeasureObjectBase
    {
        StageColumnObject StageColumn { get; set; }        
        bool OppositeSign { get; set; }       
        string CustomSqlViewExpression { get; set; }
        bool ZeroAsNull { get; set; }
    }
}
