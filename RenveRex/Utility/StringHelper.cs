/*
 * String helpers built on regular expressions for SQL Server instance names, procedure names and
 * partition names.
 */
using RenveRex.Utility;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenveRex.Utility
{
	public static class StringHelper
	{
		/// <summary>
		/// Replaces a local alias with the machine name. "localhost" is matched on the ToUpperTrim
		/// form of the input, and the result is returned in that form. A first segment of exactly
		/// "." also becomes the machine name, so ".\SQLEXPRESS" gives "&lt;machine&gt;\SQLEXPRESS".
		/// Any other name is returned unchanged.
		/// </summary>
		public static string CheckSqlServerName(string sqlInstance)
		{
			if (sqlInstance.ToUpperTrim().Contains("localhost".ToUpperTrim()))
			{
				return Regex.Replace(sqlInstance.ToUpperTrim(), @"\s*\bLOCALHOST\b", System.Environment.MachineName);
			}
			else
			{
				string result = sqlInstance;

				string[] serverArray = sqlInstance.Split('\\');

				if (!serverArray.IsNull())
				{
					if (serverArray[0].Contains(".") && serverArray[0].Length == 1)
					{
						serverArray[0] = Regex.Replace(serverArray[0], @"\s*\.", System.Environment.MachineName);

						result = serverArray[0];

						if (serverArray.Count() == 2)
							result += "\\" + serverArray[1];
					}
				}

				return result;
			}
		}

		/// <summary>
		/// Removes every underscore followed by digits: "usp_Load_12" becomes "usp_Load", and
		/// "a_1b" becomes "ab".
		/// </summary>
		public static string RemoveProcedureVersionNumber(string procedureName)
		{
			return Regex.Replace(procedureName, @"_[0-9]+", "");
		}

		/// <summary>
		/// Keeps only the digits, so "Part07x" gives "07". A value with no digits throws.
		/// </summary>
		public static string GetpartitionValue(string partitionValue)
		{
			string result = null;
			string value = Regex.Replace(partitionValue, "[^0-9]+", string.Empty);
			if (string.IsNullOrEmpty(value))
			{
				throw new Exception(string.Format("Partition '{0}' needs at least one character int type.", partitionValue));
			}
			else
			{
				result = value;
			}
			return result;
		}

		/// <summary>
		/// Keeps only characters in the range A to z, so "Part07x" gives "Partx". Throws when
		/// nothing remains.
		/// </summary>
		public static string GetpartitionType(string partitionValue)
		{
			string result = null;
			string value = Regex.Replace(partitionValue, "[^A-z]+", string.Empty);
			if (string.IsNullOrEmpty(value))
			{
				throw new Exception(string.Format("Partition '{0}' needs at least one character string type.", partitionValue));
			}
			else
			{
				result = value;
			}
			return result;
		}
	}
}
