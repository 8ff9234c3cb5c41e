/*
 * Walks a list of merged tables and has each build references to the data sources of the stored
 * RalreTo instance.
 */
using System.Collections.Generic;
using RenveRex.Model;
using RenveRex.Utility.LoggerService;
using RenveRex.Data;

namespace RenveRex.Service.Instance
{
	public class CustomTablesColumns
	{
		private RalreTo Instance;
		private LoggerService Logger;

		public CustomTablesColumns(RalreTo instance, LoggerService Logger)
		{
			this.Instance = instance;
			this.Logger = Logger;
		}

		private void CreateDataSourceReferencesInTableList(List<MergedTable> tables)
		{
			foreach (MergedTable table in tables)
			{
				// With a null instance every table is skipped rather than throwing.
				if (this.Instance != null)
					table.CreateDataSourceReferencesInTable(this.Instance.DataSources);
			}
		}
	}
}
