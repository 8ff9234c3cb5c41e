/*
 * Models a COPY activity that pairs a blob dataset with a SQL dataset.
 */
using RenveRex.ADF.Model.Models.DataSets;
using System.Collections.Generic;

namespace RenveRex.ADF.Model.Models.BI4Activity
{
    public class BI4CopyActivity : BI4ActivityBase
    {
        
        public BI4BlobDataSet Blob { get; set; }
        public BI4SqlDataSet Sql { get; set; }
       
        /// <summary>
        /// Starts with an empty dependency list.
        /// </summary>
        public BI4CopyActivity(string Name, BI4BlobDataSet Blob, BI4SqlDataSet Sql) : base(BI4ActivityType.COPY, Name)
        {
            this.Blob = Blob;
            Dependencies = new List<BI4ActivityDependency>();
            this.Sql = Sql;

        }

        /// <summary>
        /// Runs the three-argument constructor first, then replaces the empty list with the given
        /// one, which may be null.
        /// </summary>
        public BI4CopyActivity(string Name, BI4BlobDataSet Blob, BI4SqlDataSet Sql,
            List<BI4ActivityDependency> Dependencies) : this(Name, Blob, Sql)
        {
            this.Dependencies = Dependencies;
        }
    }
}
