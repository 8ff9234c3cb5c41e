/*
 * Models a CUSTOM activity holding a command of any type, a folder path and a dictionary of
 * extended properties.
 */
using RenveRex.Model.General.Database;
using System.Collections.Generic;

namespace RenveRex.ADF.Model.Models.BI4Activity
{
    public class BI4CustomActivity : BI4ActivityBase
    {
        
        public string FolderPath { get; set; }
        public IDictionary<string, object> ExtendedProperties { get; set; }
        public object Command { get; set; }


        /// <summary>
        /// Stores all three values as given. Dependencies stays null from the base constructor.
        /// </summary>
        public BI4CustomActivity(string Name, object Command, string FolderPath,
            IDictionary<string, object> ExtendedProperties) 
            : base(BI4ActivityType.CUSTOM, Name)
        {
            this.Command = Command;
            this.ExtendedProperties = ExtendedProperties;
            this.FolderPath = FolderPath;
        }

        /// <summary>
        /// This is the only overload that sets Dependencies.
        /// </summary>
        public BI4CustomActivity(string Name, object Command, string FolderPath,
            IDictionary<string, object> ExtendedProperties, List<BI4ActivityDependency> Dependencies) 
            : this(Name, Command, FolderPath, ExtendedProperties)
        {
            this.Dependencies = Dependencies;
        }
    }
}
