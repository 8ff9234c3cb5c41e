/*
 * Describes one SQL-related service. The parameterized constructor fills a three-entry lookup
 * keyed by enum name and copies the matching value into DisplayName, while the other properties
 * are plain settable fields. Status starts as NotInstalled.
 */
#region Using

using System.Collections.Generic;

#endregion

namespace SystemChecksns.Services
{
	public class SqlService
	{
        private Dictionary<string, string> services;
		private string startUser;
		private string fullServiceDisplayName;
		private string displayName;
		private ServiceInstance instance;

		#region Private members
		private ServiceStatus status = ServiceStatus.NotInstalled;
		#endregion

		/// <summary>
		/// LoadServiceNames must run first because the lookup reads the map; an Instance value with
		/// no key throws KeyNotFoundException.
		/// </summary>
		public SqlService(ServiceInstance sqlService)
		{
			LoadServiceNames();
			Instance = sqlService;
			DisplayName = services[Instance.ToString()];
		}

		/// <summary>
		/// Leaves the map null and DisplayName null; Instance defaults to SQLAgent, the enum's zero
		/// value.
		/// </summary>
		public SqlService()
		{
		}

        private void LoadServiceNames()
        {
            // Keys are enum names from ToString, for example "SQLServer".
            services = new Dictionary<string, string>(3);
            services.Add(ServiceInstance.SQLServer.ToString(), "\\ASQL\\W{1}Server\\Z,MSSQLSERVER");
            services.Add(ServiceInstance.SQLAgent.ToString(), "\\ASQL\\W{1}Server\\W{1}Agent\\Z,SQLSERVERAGENT");
            services.Add(ServiceInstance.SQLAnalysis.ToString(), "\\ASQL\\W{1}Server\\W{1}Analysis\\W{1}Services\\Z,MSSQLServerOLAPService");
        }
		public string StartUser
		{
			get { return startUser; }
			set { startUser = value; }
		}

		public string FullServiceDisplayName
		{
			get { return fullServiceDisplayName; }
			set { fullServiceDisplayName = value; }
		}

		public string DisplayName
		{
			get { return displayName; }
			set { displayName = value; }
		}

		public ServiceInstance Instance
		{
			get { return instance; }
			set { instance = value; }
		}

		public ServiceStatus Status 
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}
	}

	public enum ServiceInstance
	{
		SQLAgent,
		SQLServer,
		SQLAnalysis,
	}

    public enum ServiceStatus
    {
        Running,
        NotInstalled,
        Express,
        Installed,
    }

    /// <summary>
    /// Values are explicit and not sequential, so an integer 8 casts to OneInstalledRunning.
    /// </summary>
    public enum InstancesStatus
    {
        MultipleInstalledRunning = 5,
        OneInstalledRunning = 8,
        OneInstalledNotRunning = 3,
        MutlipleInstalledNotRunning = 7,
        NotInstalled = 1,
        Express = 2,
    }

    /// <summary>
    /// Values rise with severity from 0 to 2.
    /// </summary>
    public enum PrerequisiteCheckStatus
    {
        Ok = 0,
        Warning = 1,
        Error = 2,
    }

}
