/*
 * Chooses a default SQL Server instance from a list of discovered server names. Instances whose
 * names contain this machine's name count as local. Each local instance is asked in turn, through
 * the imported connector with Windows authentication, whether it is an Express edition, and the
 * first that is not wins. Without such an instance, the first local name is used, and failing
 * that, the first name in the whole list. The result stays in FirstSqlLocalInstance until the next
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Model;
using System.ComponentModel.Composition;

namespace RenveRex.Common.HelpClasses
{
    /// <summary>
    /// Connector is set only when MEF composes this object.
    /// </summary>
    [Export("SqlInstanceHelper")]
    public class SqlInstanceHelper
    {
        private string _firstSqlLocalInstance = String.Empty;
                
        [Import]
        private IConnector Connector { get; set; }
        
        public SqlInstanceHelper()
        {
            
        }
        
        /// <summary>
        /// Prvo pokusava nac lokalnu SQL instancu koja nije Express
        /// Potom se uzima prva nadena lokalna instanca
        /// </summary>
        public string FirstSqlLocalInstance
        {
            get { return _firstSqlLocalInstance; }
        }

        /// <summary>
        /// Inicijalizira polje FirstSqlLocalInstance 
        /// </summary>
        /// <param name="ServersInNetwork"></param>
        public void SetFirstSqlLocalInstance(List<string> ServersInNetwork, int timeOut)
        {
            if (ServersInNetwork == null)
            {
                _firstSqlLocalInstance = String.Empty;
                return;
            }

            // Contains is a case-sensitive substring test, so "PC1" also matches an instance on
            // "PC10".
            List<string> localSqlInstances = ServersInNetwork.Where(s=>s.Contains(System.Environment.MachineName)).ToList();

            DatabaseCredentials credentials=null;
            
            foreach (string sqlInstance in localSqlInstances)
            {
                // One Windows-authentication credential object is built for the first local
                // instance and reused for the rest.
                if (credentials == null)
                {
                    credentials = new DatabaseCredentials();
                    credentials.AuthenticationType = AuthenticationType.Windows;
                    credentials.UserName = string.Empty;
                    credentials.Password = string.Empty;
                }

                DatabaseDataSource db = new DatabaseDataSource(sqlInstance,"",credentials,"","",null,"",false,false);

                if (!Connector.GetDatabaseConnector(db).IsSqlInstanceExpress(timeOut))
                {
                    _firstSqlLocalInstance = sqlInstance;
                    return;
                }
            }

            var localInstance = ServersInNetwork.Where(s => s.Contains(System.Environment.MachineName)).FirstOrDefault();

            // If no name is local, the first name of the whole list is used, which is null for an
            // empty list.
            if (localInstance != null)
            {
                _firstSqlLocalInstance = localInstance;
            }
            else
                _firstSqlLocalInstance = ServersInNetwork.FirstOrDefault();
        }
    }
}
