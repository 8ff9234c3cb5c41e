using RenveRex.Model.Interface.Services;
using RenveRex.Utility;
using gudusoft.gsqlparser;
using System;
using System.Linq;

namespace RenveRex.Service.Deployment
{
    internal class SqlScriptHelper
    {
        private static TGSqlParser parser;

        /// <summary>
        /// Splits a possibly qualified name such as "[dbo].[Sales]" into schema "dbo" and name
        /// "Sales". A name without a dot becomes the name as is, brackets kept, and the schema
        /// stays unset.
        /// </summary>
        private static void GetSchemaNameAndName(SqlScriptInfo info, string fullName) 
        {
            if(fullName.Contains("."))
            {
                var parts = fullName.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);

                // A name like "dbo." leaves one part after removing empty entries, so the info is
                // left untouched. With three or more parts only the first two are read.
                if (parts.Count() < 2)
                    return;

                info.Name = parts[1].RemoveBrackets();
                info.Schema = parts[0].RemoveBrackets(); 
            }
            else
                info.Name= fullName;
                
        }
    }
}
