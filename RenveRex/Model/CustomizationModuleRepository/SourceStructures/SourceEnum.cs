/*
 * Models a source enumeration as a named object holding a list of id-and-name values, created
 * empty in the constructor and filled through AddEnumValue.
 */
using System.Collections.Generic;
using System.Linq;

using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.SourceStructures
{
    public class SourceEnum : SourceObjectBase
    {
        public List<SourceEnumValue> EnumValues { get; set; }

        public SourceEnum(int id, string name, SourceType type = SourceType.Ax) : base(id, name, type)
        {
            this.EnumValues = new List<SourceEnumValue>();
        }

        /// <summary>
        /// Under the syncRoot lock, adds a value only when no existing one has the same key, so the
        /// first name given for a key wins; new values are tagged SourceType.Ax.
        /// </summary>
        public void AddEnumValue(int key, string value)
        {
            lock (syncRoot)
            {
                if (!this.EnumValues.Any(x => x.ID == key))
                {
                    var newEnumValue = new SourceEnumValue(key, value, SourceType.Ax);
                    this.EnumValues.Add(newEnumValue);
                }
            }
        }
    }

    public class SourceEnumValue : SourceObjectBase
    {
        public SourceEnumValue(int id, string name, SourceType type = SourceType.Ax) : base(id, name, type) { }
    }
}
