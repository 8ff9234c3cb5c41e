/*
 * Models a STORED_PROCEDURE activity, run through a named linked service, with parameters keyed by
 * name. Each parameter pairs a value with a type name string. The SAS parameter subclass computes
 * its value at construction, asking AzureHelpers for a write-only token on a blob container.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.ADF.Model.Models.BI4Activity
{
    public class BI4SqlServerStoredProcedureActivity : BI4ActivityBase
    {
        public string StoredProcedureName { get; set; }
        public string LinkedServiceName { get; set; }
        /// <summary>
        /// Keyed by parameter name; each entry gives the value and its type name.
        /// </summary>
        public Dictionary<string, BI4SqlServerStoredProcedureParameter> StoredProcedureParameters { get; set; }

        /// <summary>
        /// Starts with an empty parameter dictionary and an empty dependency list. The other
        /// overloads run this one first, then replace either collection with the given one.
        /// </summary>
        public BI4SqlServerStoredProcedureActivity(string Name, string StoredProcedureName, string LinkedServiceName) 
            : base(BI4ActivityType.STORED_PROCEDURE, Name)
        {
            this.LinkedServiceName = LinkedServiceName;
            this.StoredProcedureName = StoredProcedureName;
            StoredProcedureParameters = new Dictionary<string, BI4SqlServerStoredProcedureParameter>();
            Dependencies = new List<BI4ActivityDependency>();
        }

        public BI4SqlServerStoredProcedureActivity(string Name, string StoredProcedureName, string LinkedServiceName,
            List<BI4ActivityDependency> Dependencies) 
            : this(Name, StoredProcedureName, LinkedServiceName)
        {
            this.Dependencies = Dependencies;
        }

        public BI4SqlServerStoredProcedureActivity(string Name, string StoredProcedureName, string LinkedServiceName,
            Dictionary<string, BI4SqlServerStoredProcedureParameter> StoredProcedureParameters, 
            List<BI4ActivityDependency> Dependencies) : this(Name, StoredProcedureName, LinkedServiceName)
        {
            this.StoredProcedureParameters = StoredProcedureParameters;
            this.Dependencies = Dependencies;
        }

        public BI4SqlServerStoredProcedureActivity(string Name, string StoredProcedureName, string LinkedServiceName,
            Dictionary<string, BI4SqlServerStoredProcedureParameter> StoredProcedureParameters)
            : this(Name, StoredProcedureName, LinkedServiceName)
        {
            this.StoredProcedureParameters = StoredProcedureParameters;
        }
    }

    public class BI4SqlServerStoredProcedureParameter
    {
        public object Value { get; set; }
        public string Type { get; set; }

        public BI4SqlServerStoredProcedureParameter(object Value, string Type)
        {
            this.Type = Type;
            this.Value = Value;
        }
    }

    public class BI4SqlServerStoredProcedureSasParameter : BI4SqlServerStoredProcedureParameter
    {
        public BI4SqlServerStoredProcedureSasParameter(string StorageConnectionString, string ContainerRootUrl, DateTime ValidTo) : base(null, "String")
        {
            // No stored policy is passed, so the ad hoc policy ends at ValidTo. The token is
            // created once here.
            this.Value = AzureHelpers.GetContainerSasToken(StorageConnectionString, new Uri(ContainerRootUrl).Segments.Last(), ValidTo,
                Microsoft.Azure.Storage.Blob.SharedAccessBlobPermissions.Write);
        }
    }
}
