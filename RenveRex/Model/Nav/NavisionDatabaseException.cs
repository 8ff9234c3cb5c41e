/*
 * Maps table and column names between their source form and the names used in stage tables, with
 * rules picked by a version string that is parsed to a number. GetStageTableNameException and
 * GetStageColumnNameException turn source names into stage names, and
 * GetOriginalTableNameExceptions and GetOriginalColumnNameExceptions map a few country and
 * unit-of-measure names back. Each public method parses the version through ConvertToDouble, tests
 * ranges or exact values, and passes a match to NameExceptions for the new name. Column mapping
 * records the names it hands out in a static list shared by all callers, so one case depends on
 * earlier calls until ClearChangedTableColumnsName empties that list.
 */
using RenveRex.Model.Dynamics;
using RenveRex.Model.Interface;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.Nav
{
    /// <summary>
    /// Apart from the constructor, every member is static, so the renaming rules can be used
    /// without an instance and all callers share the recorded-name list.
    /// </summary>
    public class NavisionDatabaseException : DatabaseException
    {
        /// <summary>
        /// Only forwards both arguments to the DatabaseException constructor and adds no state of
        /// its own.
        /// </summary>
        public NavisionDatabaseException(RalreTo instance, IDataWarehouseConnector dwhConnector) : base(instance, dwhConnector)
        {
        }

        /// <summary>
        /// Each entry holds the version string, the table name as passed, and a stage column name
        /// that GetStageColumnNameException has returned. The list is static and lives for the
        /// whole process, and only ClearChangedTableColumnsName empties it.
        /// </summary>
        private static List<Tuple<string, string, string>> usedTablesColumns = new List<Tuple<string, string, string>>();

        /// <summary>
        /// Matches an entry only when all three parts are equal after ToUpperTrim, so case and
        /// padding differences do not create a second entry. Callers pass the version string as
        /// dsID.
        /// </summary>
        private static bool IsUsedColumnName(string dsID, string tableName, string columnName)
        {
            // This is a linear scan, so each lookup costs time in proportion to how many names
            // have been recorded since the last clear.
            var isUsed = usedTablesColumns.FirstOrDefault(t => t.Item1.ToUpperTrim() == dsID.ToUpperTrim()
                                                    && t.Item2.ToUpperTrim() == tableName.ToUpperTrim()
                                                    && t.Item3.ToUpperTrim() == columnName.ToUpperTrim());

            return isUsed != null;
        }

        /// <summary>
        /// Call this between runs so that the Value Entry "Adjusted Cost" mapping starts again from
        /// CostAmountActual and does not go on to CostAmountExpected or the unchanged name.
        /// </summary>
        public static void ClearChangedTableColumnsName()
        {
            usedTablesColumns.Clear();
        }

        public static string GetStageTableNameException(string tableName, string navVersion, string invalidIdentifikators)
        {
            double doubleNavVersion = ConvertToDouble(navVersion);
            // Above 100 the raw name is checked for both spellings, so "Country/Region$xyz" is cut
            // to "Country/Region" and becomes "Country". "Country_Region$xyz" is cut to
            // "Country_Region", does not equal "Country/Region", and is returned as
            // "Country_Region".
            if (doubleNavVersion > 100)
            {
                if (tableName != null && (tableName.IndexOf("Country_Region") > -1 || tableName.IndexOf("Country/Region") > -1 ))
                {
                    // The truncated name is kept even when no rename follows, so the final Replace
                    // then has no '$' left to remove.
                    tableName = (tableName.IndexOf('$') > -1) ? tableName.Substring(0, tableName.IndexOf('$')) : tableName;
                    if (tableName == "Country/Region")
                        return NameExceptions(tableName, "Country/Region", "Country", 1);
                }
            } 
            else if (doubleNavVersion >= 15)
            {
                // From 15 up to and including 100, the name is first passed through
                // ReplaceCharacters with the invalid identifiers, and the result is searched for
                // "Country_Region". The comparison after truncation uses the same
                // ReplaceCharacters form of "Country/Region".
                if (tableName != null && tableName.ReplaceCharacters(invalidIdentifikators, "_").IndexOf("Country_Region") > -1)
                {
                    tableName = (tableName.IndexOf('$') > -1) ? tableName.Substring(0, tableName.IndexOf('$')) : tableName;
                    if (tableName == "Country/Region".ReplaceCharacters(invalidIdentifikators, "_"))
                        return NameExceptions(tableName, "Country/Region".ReplaceCharacters(invalidIdentifikators, "_"), "Country", 1);
                }
            } 
            else if (doubleNavVersion > 4)
            {
                // Between 4 and 15 there is no '$' truncation, so only an exact match with the
                // ReplaceCharacters form is renamed.
                if (tableName == "Country/Region".ReplaceCharacters(invalidIdentifikators, "_"))
                    return NameExceptions(tableName, "Country/Region".ReplaceCharacters(invalidIdentifikators, "_"), "Country", 1);
            }            
            else if(doubleNavVersion == 3.1)
            {
                // Only a version that parses to exactly 3.1 reaches this branch. "3.10" qualifies,
                // but 3.2 and 2.6 fall through to the '$' removal.
                if (tableName == "Price Group".ReplaceCharacters(invalidIdentifikators, "_"))
                    return NameExceptions(tableName, ("Price Group".ReplaceCharacters(invalidIdentifikators, "_")), "CustomerPriceGroup", 1);
            }

            return tableName == null ? string.Empty : tableName.Replace("$", string.Empty);
        }

        /// <summary>
        /// Turns a source column name into a stage column name. When the version is not empty, the
        /// blocks are independent ifs and the first return wins, and anything unmatched ends at
        /// LettersOnly. tableName must be non-null when a branch compares it, and
        /// originalColumnName must be non-null for the final call.
        /// </summary>
        public static string GetStageColumnNameException(string tableName, string originalColumnName, string navVersion, string invalidIdentifikators)
        {
            if (navVersion != "")
            {
                double doubleNavVersion = ConvertToDouble(navVersion);
                if (doubleNavVersion > 4 && doubleNavVersion < 100)
                {
                    if (originalColumnName == "Country/Region Code".ReplaceCharacters(invalidIdentifikators, "_"))
                    {
                        var columnName = NameExceptions(originalColumnName, "Country/Region Code".ReplaceCharacters(invalidIdentifikators, "_"), "CountryCode", 1);

                        // Recording here only prevents duplicate triples. The list changes a
                        // return value only in the Value Entry branch below.
                        if (!IsUsedColumnName(navVersion, tableName, columnName))
                            usedTablesColumns.Add(Tuple.Create(navVersion, tableName, columnName));

                        return columnName;
                    }
                }

                // For 3.6 < version < 3.7 this overlaps the reverse mapping in
                // GetOriginalColumnNameExceptions, which turns "Base Unit of Measure" back into
                // "Unit of Measure Code".
                if (doubleNavVersion > 3.01 && doubleNavVersion < 3.7)
                {
                    if (tableName.ToUpper().Trim() == "Resource".ToUpper().Trim())
                    {
                        if (originalColumnName == "Unit of Measure Code")
                        {
                            var columnName = NameExceptions(originalColumnName, "Unit of Measure Code", "BaseUnitofMeasure", 1);

                            if (!IsUsedColumnName(navVersion, tableName, columnName))
                                usedTablesColumns.Add(Tuple.Create(navVersion, tableName, columnName));

                            return columnName;
                        }
                    }
                }

                // Version 123 compares the column with the literal "Country/Region Code", not its
                // ReplaceCharacters form, because the 4-to-100 rule above does not cover it.
                if (doubleNavVersion == 123)
                {
                    if (originalColumnName == "Country/Region Code")
                    {
                        var columnName = NameExceptions(originalColumnName, "Country/Region Code", "CountryCode", 1);

                        if (!IsUsedColumnName(navVersion, tableName, columnName))
                            usedTablesColumns.Add(Tuple.Create(navVersion, tableName, columnName));

                        return columnName;
                    }
                }

                // This block does not return. It cuts the column at its first '$', so "Amount$x"
                // becomes "Amount" before reaching the 3.1 checks and the final LettersOnly. A '$'
                // at index 0 or 1 is left in place because the test is "> 1".
                if (doubleNavVersion >= 23 && doubleNavVersion < 100)
                {
                    if (originalColumnName.IndexOf('$') > 1)
                        originalColumnName = originalColumnName.Substring(0, originalColumnName.IndexOf("$"));
                }

                // Table names are compared in uppercase and trimmed, mostly against the
                // ReplaceCharacters form of the literal. Column names must match exactly,
                // including case. The same column text can map to different names per table; "Inv.
                // Discount ($)" is one example.
                if (doubleNavVersion == 3.1)
                {
                    if (tableName.ToUpper().Trim() == "Customer".ToUpper().Trim())
                    {
                        if (originalColumnName == "Cust./Item Disc. Gr.")
                            return NameExceptions(originalColumnName, originalColumnName, "CustomerDiscGroup", 1);

                        else if (originalColumnName == "Price Group Code")
                            return NameExceptions(originalColumnName, originalColumnName, "CustomerPriceGroup", 1);
                    }
                    
                    // Each table block returns only on a listed column. Other columns of the same
                    // table fall through to later blocks and then to LettersOnly.
                    if (tableName.ToUpper().Trim() == "Detailed Cust. Ledg. Entry".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Amount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "AmountLCY", 1);
                        
                        else if (originalColumnName == "Debit Amount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "DebitAmountLCY", 1);
                        
                        else if (originalColumnName == "Credit Amount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "CreditAmountLCY", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Cust. Ledger Entry".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Sales ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "SalesLCY", 1);
                        
                        else if (originalColumnName == "Profit ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "ProfitLCY", 1);
                        
                        else if (originalColumnName == "Inv. Discount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "InvDiscountLCY", 1);
                        
                        else if (originalColumnName == "Pmt. Disc. Given ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "PmtDiscGivenLCY", 1);
                        
                        else if (originalColumnName == "Closed by Amount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "ClosedbyAmountLCY", 1);
                        
                        else if (originalColumnName == "Pmt. Tolerance ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "PmtToleranceLCY", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Purchase Line".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Unit Cost ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "UnitCostLCY", 1);
                        
                        else if (originalColumnName == "Outstanding Amount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "OutstandingAmountLCY", 1);
                        
                        else if (originalColumnName == "Amt. Rcd. Not Invoiced ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "AmtRcdNotInvoicedLCY", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Item".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Item/Cust. Disc. Gr.")
                            return NameExceptions(originalColumnName, originalColumnName, "ItemDiscGroup", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Value Entry".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Adjusted Cost")
                        {
                            // Successive calls for the same version and table return different
                            // names. The first gives CostAmountActual and records it, the second
                            // gives CostAmountExpected, and any later call gives "Adjusted Cost"
                            // unchanged.
                            var columnName = NameExceptions(originalColumnName, originalColumnName, "CostAmountActual", 1);
                            if (!IsUsedColumnName(navVersion, tableName, columnName))
                            {
                                usedTablesColumns.Add(Tuple.Create(navVersion, tableName, columnName));
                                return columnName;
                            }
                            
                            columnName = NameExceptions(originalColumnName, originalColumnName, "CostAmountExpected", 1);
                            if (!IsUsedColumnName(navVersion, tableName, columnName))
                            {
                                usedTablesColumns.Add(Tuple.Create(navVersion, tableName, columnName));
                                return columnName;
                            }

                            // Unlike the final return, this path skips LettersOnly, so the name
                            // keeps its space.
                            return originalColumnName;
                        }

                        else if (originalColumnName == "Amount")
                            return NameExceptions(originalColumnName, originalColumnName, "SalesAmountActual", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Vendor Ledger Entry".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Purchase ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "PurchaseLCY", 1);
                        
                        else if (originalColumnName == "Inv. Discount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "InvDiscountLCY", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Detailed Vendor Ledg. Entry".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Amount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "AmountLCY", 1);
                        
                        else if (originalColumnName == "Debit Amount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "DebitAmountLCY", 1);
                        
                        else if (originalColumnName == "Credit Amount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "CreditAmountLCY", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Purch. Inv. Line".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Unit Cost ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "UnitCostLCY", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Purch. Cr. Memo Line".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Unit Cost ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "UnitCostLCY", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Sales Invoice Line".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Unit Cost ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "UnitCostLCY", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Sales Cr.Memo Line".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Unit Cost ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "UnitCostLCY", 1);
                    }

                    if (tableName.ToUpper().Trim() == "Sales Line".ReplaceCharacters(invalidIdentifikators, "_").ToUpper().Trim())
                    {
                        if (originalColumnName == "Unit Cost ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "UnitCostLCY", 1);
                        
                        else if (originalColumnName == "Outstanding Amount ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "OutstandingAmountLCY", 1);
                        
                        else if (originalColumnName == "Shipped Not Invoiced ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "ShippedNotInvoicedLCY", 1);
                        
                        else if (originalColumnName == "Return Rcd. Not Invd. ($)")
                            return NameExceptions(originalColumnName, originalColumnName, "ReturnRcdNotInvdLCY", 1);
                    }

                }
            }
            else
            {
                // With no version, only the ReplaceCharacters form of "Country/Region Code" is
                // renamed. Everything else goes to LettersOnly.
                if (originalColumnName == "Country/Region Code".ReplaceCharacters(invalidIdentifikators, "_"))
                    return NameExceptions(originalColumnName, "Country/Region Code".ReplaceCharacters(invalidIdentifikators, "_"), "CountryCode", 1);
            }

            // This is the default for every column not renamed above, including a name whose '$'
            // suffix was cut in the 23-to-100 block.
            return originalColumnName.LettersOnly(false, true, true);
        }

        /// <summary>
        /// With convertType 1, the names are compared in uppercase and trimmed, and the result is
        /// newName on a match or LettersOnly(false, true, false) otherwise. Any other convertType
        /// returns originalName unchanged on a mismatch. Every caller here passes 1 after already
        /// checking a match, so each call returns newName.
        /// </summary>
        private static string NameExceptions(string originalName, string exceptionName = "", string newName = "", int convertType = -1)
        {
            if (convertType == 1)
                return originalName.ToUpper().Trim() == exceptionName.ToUpper().Trim() ? newName : originalName.LettersOnly(false, true, false);
            else
                return originalName.ToUpper().Trim() == exceptionName.ToUpper().Trim() ? newName : originalName;
        }

        /// <summary>
        /// This is the reverse of the country table rule. The two ranges do not overlap, so a
        /// version of 5 turns "country" into the ReplaceCharacters form of "Country/Region", and a
        /// version of 4 turns that form into "Country". Other names come back unchanged.
        /// </summary>
        public static string GetOriginalTableNameExceptions(string originalName, string navVersion, string invalidIdentificators)
        {
            double doubleNavVersion = ConvertToDouble(navVersion);
            if (doubleNavVersion > 4)
            {
                if (originalName.ToUpper().Trim() == "Country".ToUpper().Trim())
                    return "Country/Region".ReplaceCharacters(invalidIdentificators, "_");
            }

            if (doubleNavVersion <= 4)
            {
                if (originalName.ToUpper().Trim() == "Country/Region".ReplaceCharacters(invalidIdentificators, "_").ToUpper().Trim())
                    return "Country";
            }

            return originalName;
        }

        /// <summary>
        /// This maps stage column names back to source names. The checks are independent ifs in
        /// order, and the first match returns. The table comparison is case-insensitive, so
        /// "RESOURCE " counts as Resource.
        /// </summary>
        public static string GetOriginalColumnNameExceptions(string stageTableName, string originalName, string navVersion, string invalidIdentificators)
        {
            double doubleNavVersion = ConvertToDouble(navVersion);

            // For 3.6 < version < 3.7, both Resource rules apply, but each matches a different
            // column. At version 3.65, "Base Unit of Measure" becomes "Unit of Measure Code", and
            // "Unit of Measure Code" becomes "Base Unit of Measure".
            if (doubleNavVersion > 3.01 && doubleNavVersion < 3.7)
            {
                if (stageTableName.ToUpper().Trim() == "Resource".ToUpper().Trim())
                {
                    if (originalName.ToUpper().Trim() == "Base Unit of Measure".ToUpper().Trim())
                        return "Unit of Measure Code";
                }
            }

            if (doubleNavVersion > 3.6)
            {
                if (stageTableName.ToUpper().Trim() == "Resource".ToUpper().Trim())
                {
                    if (originalName.ToUpper().Trim() == "Unit of Measure Code".ToUpper().Trim())
                        return "Base Unit of Measure";
                }
            }

            // "Country Code" is mapped above 4 and its ReplaceCharacters "Country/Region Code"
            // form at 4 or below, mirroring the stage column rules.
            if (doubleNavVersion > 4)
            {
                if (originalName.ToUpper().Trim() == "Country Code".ToUpper().Trim())
                    return "Country/Region Code".ReplaceCharacters(invalidIdentificators, "_");
            }

            if (doubleNavVersion <= 4)
            {
                if (originalName.ToUpper().Trim() == "Country/Region Code".ReplaceCharacters(invalidIdentificators, "_").ToUpper().Trim())
                    return "Country Code";
            }

            return originalName;
        }

        private static double ConvertToDouble(string version)
        {
            string decimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            double returnValue = double.NaN;

            returnValue = Convert.ToDouble(version.Replace(".", decimalSeparator));

            return returnValue;
        }
    }
}
