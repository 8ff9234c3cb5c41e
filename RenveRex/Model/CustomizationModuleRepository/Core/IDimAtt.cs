/*
 * Named dimension attribute with a read-only column name and a call that sets that name's default.
 */
using System.Xml.Serialization;
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
	public interface IDimAtt : INamedObject
	{        
        string ColumnName { get; }
        void SetDefaultDwhColumnName();
	}
}
