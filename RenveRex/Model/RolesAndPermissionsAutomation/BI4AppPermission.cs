/*
 * Describes one permission, a target type and area plus a list of details, and turns it into DAX
 * filter text for row-level security. Each Generate method walks PermissionDetails and joins the
 * non-empty DetailedInfo values into one boolean expression. String values are quoted with
 * embedded quotes doubled, except in the table variant, which inserts DetailedInfo as raw DAX. An
 * empty result means no restriction text was produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.RolesAndPermissionsAutomation
{
    public class BI4AppPermission
    {
        public BI4AppRoleTargetType TargetType { get; set; }
        public string TargetObjectArea { get; set; }
        public List<BI4AppPermissionDetails> PermissionDetails { get; private set; } = new List<BI4AppPermissionDetails>();

        public BI4AppPermission() { }

        /// <summary>
        /// Deny entries take precedence: if any detail is denied, only denied values are used,
        /// joined with &amp;&amp;, and allowed entries are ignored. For example, denied "A" and "B"
        /// with table T give [T] &lt;&gt; "A" &amp;&amp; [T] &lt;&gt; "B".
        /// </summary>
        protected internal string GenerateCompanyDax(string tableName)
        {
            var dax = "";

            var denied = GetDetails(true);
            if (denied != null && denied.Any())
            {
                foreach (var details in denied)
                {
                    var content = details.DetailedInfo;
                    if (!string.IsNullOrEmpty(content))
                    {
                        if (!string.IsNullOrEmpty(dax)) dax += $" && ";
                        // Doubling quotes keeps the value a valid DAX string literal; a"b becomes
                        // "a""b".
                        dax += $"[{tableName}] <> \"{content.Replace("\"", "\"\"")}\"";
                    }
                }
            }
            else
            {
                // With no denied details every detail is treated as allowed; "X" and "Y" give [T]
                // = "X" || [T] = "Y".
                foreach (var details in PermissionDetails)
                {
                    var content = details.DetailedInfo;
                    if (!string.IsNullOrEmpty(content))
                    {
                        if (!string.IsNullOrEmpty(dax)) dax += $" || ";
                        dax += $"[{tableName}] = \"{content.Replace("\"", "\"\"")}\"";
                    }
                }
            }

            return string.IsNullOrEmpty(dax) ? string.Empty : dax;
        }
        /// <summary>
        /// The tableName argument is not used; the filter always targets the [Dimension Code]
        /// column and takes only non-denied details, ORed together.
        /// </summary>
        protected internal string GenerateGlobalDimDax(string tableName)
        {
            var dax = "";

            var details = GetDetails(false);
            foreach(var detail in details)
            {
                if (!string.IsNullOrEmpty(detail.DetailedInfo))
                {
                    if (!string.IsNullOrEmpty(dax)) dax += $" || ";
                    dax += $"[Dimension Code] = \"{detail.DetailedInfo.Replace("\"", "\"\"")}\"";
                }
            }

            return string.IsNullOrEmpty(dax) ? string.Empty : dax;
        }
        /// <summary>
        /// Takes the earliest start and the latest end across all details, so several ranges merge
        /// into one span. For example, starts 2020-01-01 and 2021-06-01 with end 2022-12-31 give
        /// DATE(2020, 1, 1) &lt;= 'T'[Date] &amp;&amp; 'T'[Date] &lt;= DATE(2022, 12, 31).
        /// </summary>
        protected internal string GenerateDateDax(string tableName)
        {
            // Min and Max over nullable dates skip nulls and return null when no detail has a
            // date, so with no dates at all the result is an empty string.
            var minValue = PermissionDetails.Where(x => x.StartDate != null).Select(x => x.StartDate).Min();
            var maxValue = PermissionDetails.Where(x => x.EndDate != null).Select(x => x.EndDate).Max();

            var dax = "";
            if (minValue != null || maxValue != null)
            {
                if (minValue != null)
                    dax = $"DATE({minValue.Value.Year}, {minValue.Value.Month}, {minValue.Value.Day}) <= '{tableName}'[Date]";

                if (maxValue != null)
                {
                    if(string.IsNullOrEmpty(dax))
                        dax = $"'{tableName}'[Date] <= DATE({maxValue.Value.Year}, {maxValue.Value.Month}, {maxValue.Value.Day})";
                    else
                        dax += $" && '{tableName}'[Date] <= DATE({maxValue.Value.Year}, {maxValue.Value.Month}, {maxValue.Value.Day})";
                }
            }

            return string.IsNullOrEmpty(dax) ? string.Empty : dax;
        }
        /// <summary>
        /// DetailedInfo is inserted unquoted, so each detail must already be a DAX boolean
        /// expression; the expressions are joined with ||.
        /// </summary>
        protected internal string GenerateTableDax()
        {
            var dax = "";

            foreach(var details in PermissionDetails)
            {
                if (!string.IsNullOrEmpty(details.DetailedInfo))
                {
                    if (!string.IsNullOrEmpty(dax)) dax += $" || ";
                    dax += $"{details.DetailedInfo}";
                }
            }

            return dax;
        }

        /// <summary>
        /// Returns a deferred query, so it reflects PermissionDetails at the time it is enumerated.
        /// </summary>
        private IEnumerable<BI4AppPermissionDetails> GetDetails(bool denied)
        {
            return PermissionDetails.Where(x => x.Deny == denied);
        }
    }
    public class BI4AppPermissionDetails
    {
        public string DetailedInfo { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public bool Deny { get; set; }
    }
}
