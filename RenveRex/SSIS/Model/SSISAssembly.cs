/*
 * Supplies three SSIS assembly names and turns them into strong names, or into config
 * binding-redirect entries, for a chosen SQL Server major version. Callers pass only the major
 * number, which both methods expand to a four-part version ending in ".0.0.0".
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;

namespace RenveRex.SSIS.Model
{
    public class SSISAssembly
    {
        /// <summary>
        /// Builds a new list on every access, so one caller's changes never reach another.
        /// </summary>
        public static List<string> SSISAssemblies
        {
            get
            {
                return new List<string>
                {
                    "Microsoft.SqlServer.SQLTask",
                    "Microsoft.SQLServer.ManagedDTS",
                    "Microsoft.SqlServer.ASTasks"
                };
            }
        }

        public static List<AssemblyName> SSISAssemblyNames(string SQLVer)
        {
            List<AssemblyName> assemblyNames = new List<AssemblyName>();

            foreach (var ai in RenveRex.SSIS.Model.SSISAssembly.SSISAssemblies)
            {
                assemblyNames.Add(
                    new AssemblyName($"{ai}, Version={SQLVer}.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91")
                );
            }

            return assemblyNames.ToList();
        }

        public static string SSISAssemblyNameContent(string DLLName,string SQLVersion)
        {
            StringBuilder sbret = new StringBuilder();

            sbret.Append(" <dependentAssembly> ");
            sbret.Append(System.Environment.NewLine);
            sbret.Append($"<assemblyIdentity name=\"{DLLName}\" publicKeyToken=\"89845dcd8080cc91\" culture=\"\"/>");
            sbret.Append(System.Environment.NewLine);
            sbret.Append($"<bindingRedirect oldVersion=\"0.0.0.0-65535.65535.65535.65535\" newVersion=\"{SQLVersion}.0.0.0\"/>");
            sbret.Append(System.Environment.NewLine);
            sbret.Append(" </dependentAssembly>");
            sbret.Append(System.Environment.NewLine);

            return sbret.ToString();
        }

    }
}
