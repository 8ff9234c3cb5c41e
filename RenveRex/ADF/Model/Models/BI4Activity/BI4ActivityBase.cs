/*
 * Base for the activity models: each carries an activity type, a name and a list of dependencies
 * on other activities.
 */
using System;
using System.Collections.Generic;

namespace RenveRex.ADF.Model.Models.BI4Activity
{
    public class BI4ActivityBase
    {
        public BI4ActivityType Type { get; set; }
        public string Name { get; set; }
        public List<BI4ActivityDependency> Dependencies { get; set; }

        /// <summary>
        /// Leaves Dependencies null. Custom and if-condition activities built without dependencies
        /// keep that null.
        /// </summary>
        public BI4ActivityBase(BI4ActivityType Type, string Name)
        {
            this.Type = Type;
            this.Name = Name;
        }

        public BI4ActivityBase(BI4ActivityType Type, string Name, List<BI4ActivityDependency> Dependencies)
            : this(Type, Name)
        {
            this.Dependencies = Dependencies;
        }
    }
}
