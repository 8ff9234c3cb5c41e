using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public static class TabularValidators
    {
        /// <summary>
        ///   Checks if the specified cube can be added.
        /// </summary>
        /// <param name="database">The customization database.</param>
        /// <param name="cubeToAdd">The cube to be added.</param>
        /// <param name="error">If not validated, the detailed reason why the cube cannot be added.</param>
        /// <returns>A value indicating whether the specified cube can be added or not.</returns>
        internal static bool CanAdd(this CustomizationTabularDatabase database, TabularCubeObject cubeToAdd, out string error)
        {
            // An empty or whitespace name is refused before the id is generated.
            if (!CheckEmptyName(cubeToAdd.BI4Name, out error)) return false;

            // BI4Name is an accepted crit.
            if (database.CubeObjects.Any(x => x.GenerateNamedObjectId().ToLowerInvariant() == cubeToAdd.GenerateNamedObjectId().ToLowerInvariant()))
            {
                error = $"Another 'Cube' object has the '{cubeToAdd.BI4Name}' name.";
                return false;
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in cube.
        /// </summary>
        /// <param name="cube">Destination cube.</param>
        /// <param name="factToAdd">The fact to be added.</param>
        /// <param name="error">If not validated, the detailed reason why fact cannot be added in fact group.</param>
        /// <returns>A value indicating whether the specified fact element can be added or not.</returns>
        internal static bool CanAdd(this TabularCubeObject cube, TabularMeasureGroupObject factToAdd, out string error)
        {
            var factNameLower = factToAdd.GenerateNamedObjectId().ToLowerInvariant();

            // Name is an accepted crit.
            if (cube.Parent.ModelObject.AllTables.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == factNameLower))
            {
                error = $"Item '{factToAdd.BI4Name}' already exists in the collection.";
                return false;
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="tabMgObj">Destination fact.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        internal static bool CanAddAfterReloading(this TabularMeasureGroupObject tabMgObj, CubeDimensionBase cubeDimToAdd, out string error)
        {
            // Dispatch is by exact runtime type, so a subclass of any listed type falls through to
            // the unknown-type error. Only the field-based type uses the reload variant; the
            // others share the normal checks.
            var type = cubeDimToAdd.GetType();

            if (type == typeof(CubeDimensionFromField))
                return tabMgObj.CanAddAfterReloading(cubeDimToAdd as CubeDimensionFromField, out error);

            if (type == typeof(CubeDimensionFromOtherColumn))
                return tabMgObj.CanAdd(cubeDimToAdd as CubeDimensionFromOtherColumn, out error);

            if (type == typeof(CubeDimensionFromOptionField))
                return tabMgObj.CanAdd(cubeDimToAdd as CubeDimensionFromOptionField, out error);

            if (type == typeof(CubeDimensionFromTable))
                return tabMgObj.CanAdd(cubeDimToAdd as CubeDimensionFromTable, out error);

            if (type == typeof(CubeDimensionCustom))
                return tabMgObj.CanAdd(cubeDimToAdd as CubeDimensionCustom, out error);

            // Global cube dimensions need no validation and always pass.
            if (type == typeof(CubeDimensionGlobal))
                return tabMgObj.CanAdd(cubeDimToAdd as CubeDimensionGlobal, out error);

            else
            {
                // Reached for any type not matched above, including CubeDimensionFromTablesUnion,
                // which has its own overload but is not dispatched here.
                error = "Unknown cube dimension type";
                return false;
            }
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="tabMgObj">Destination fact.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        internal static bool CanAdd(this TabularMeasureGroupObject tabMgObj, CubeDimensionFromField cubeDimToAdd, out string error)
        {
            var cubeDimNameLower = cubeDimToAdd.GenerateNamedObjectId().ToLowerInvariant();
            var dimNameLower = cubeDimToAdd.DimensionObject?.GenerateNamedObjectId().ToLowerInvariant();  // dim name is null for role-playing dimensions

            // An accepted crit.
            if (!CanCreateFactDimRelationship(tabMgObj, cubeDimToAdd, out error)) return false;

            // Dimensions other than field-based ones (and role-playing ones, whose DimensionObject
            // is null, go to the else branch) may point at a table that already exists.
            if (cubeDimToAdd.DimensionObject != null && cubeDimToAdd.DimensionObject.CustomizationType != CustObjType.BI4DimFromField)
            {
                var ourTable = tabMgObj.Parent.Parent.ModelObject.AllTables.FirstOrDefault(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower);
                if (ourTable != null)
                {
                    // The id clashes with an existing table. It is accepted only when that table
                    // carries the very name this cube dimension targets, which means reusing it;
                    // otherwise the case-insensitive clash is refused.
                    if (cubeDimToAdd.Table.Name != ourTable.Name)
                    {
                        error = "Another item with same insensitive name found (" + ourTable.Name + ").";
                        return false;
                    }
                    else
                    {
                        // Checking if we can create a role-playing dimension from a Date dimension (with different name but linked to the same dimension object).
                        var cubeDimParams = ourTable.Description.Split('|');
                        // A date dimension may be reused under the same table when the
                        // description's second part is "date" in any case. The kind in the first
                        // part is not checked here.
                        if (cubeDimToAdd.DimensionObject.CustomizationType == CustObjType.FrameworkDimDate)
                        {
                            if (cubeDimParams.Length <= 1 || cubeDimParams[1].ToLowerInvariant() != "date")
                            {
                                error = string.Format($"Unable to create role-playing date dimension.", cubeDimToAdd.BI4Name);
                                return false;
                            }
                        }
                        else if (cubeDimParams.Length <= 1 || cubeDimParams[1].ToLowerInvariant() != dimNameLower || cubeDimParams[0] != CustObjType.BI4CubeDimFromField.EnumDesc())
                        {
                            error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                            return false;
                        }
                    }
                }
            }
            else
            {
                // A new dimension must first pass the database rule of a unique, case-insensitive
                // dimension id. This also refuses a null DimensionObject.
                if (!tabMgObj.Parent.Parent.CanAdd(cubeDimToAdd.DimensionObject, out error))
                {
                    return false;
                }
                // Name is an accepted crit.
                if (tabMgObj.Parent.Parent.ModelObject.AllTables.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower))
                {
                    error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                    return false;
                }
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="tabMgObj">Destination fact.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        internal static bool CanAddAfterReloading(this TabularMeasureGroupObject tabMgObj, CubeDimensionFromField cubeDimToAdd, out string error)
        {
            var cubeDimNameLower = cubeDimToAdd.GenerateNamedObjectId().ToLowerInvariant();
            var dimNameLower = cubeDimToAdd.DimensionObject?.GenerateNamedObjectId().ToLowerInvariant();  // dim name is null for role-playing dimensions

            // An accepted crit.
            if (!CanCreateFactDimRelationship(tabMgObj, cubeDimToAdd, out error)) return false;

            // This is the same split as in CanAdd. A null DimensionObject or a field-based
            // dimension is treated as new.
            if (cubeDimToAdd.DimensionObject != null && cubeDimToAdd.DimensionObject.CustomizationType != CustObjType.BI4DimFromField)
            {
                var ourTable = tabMgObj.Parent.Parent.ModelObject.AllTables.FirstOrDefault(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower);
                if (ourTable != null)
                {
                    // The id clashes with an existing table. It is accepted only when that table
                    // carries the very name this cube dimension targets; otherwise the
                    // case-insensitive clash is refused.
                    if (cubeDimToAdd.Table.Name != ourTable.Name)
                    {
                        error = "Another item with same insensitive name found (" + ourTable.Name + ").";
                        return false;
                    }
                    else
                    {
                        // Checking if we can create a role-playing dimension from a Date dimension (with different name but linked to the same dimension object).
                        var cubeDimParams = ourTable.Description.Split('|');
                        // A date dimension may be reused under the same table when the
                        // description's second part is "date" in any case. The kind in the first
                        // part is not checked here.
                        if (cubeDimToAdd.DimensionObject.CustomizationType == CustObjType.FrameworkDimDate)
                        {
                            if (cubeDimParams.Length <= 1 || cubeDimParams[1].ToLowerInvariant() != "date")
                            {
                                error = string.Format($"Unable to create role-playing date dimension.", cubeDimToAdd.BI4Name);
                                return false;
                            }
                        }
                        else if (cubeDimParams.Length <= 1 || cubeDimParams[1].ToLowerInvariant() != dimNameLower || cubeDimParams[0] != CustObjType.BI4CubeDimFromField.EnumDesc())
                        {
                            error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                            return false;
                        }
                    }
                }
            }
            else
            {
                // Unlike CanAdd, this does not run the database-level dimension check. After a
                // reload, the dimension object may already be registered, so only the table-name
                // clash is tested.
                if (tabMgObj.Parent.Parent.ModelObject.AllTables.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower))
                {
                    error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                    return false;
                }
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="tabMgObj">Destination fact.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        internal static bool CanAdd(this TabularMeasureGroupObject tabMgObj, CubeDimensionFromOtherColumn cubeDimToAdd, out string error)
        {
            var cubeDimNameLower = cubeDimToAdd.GenerateNamedObjectId().ToLowerInvariant();
            var dimNameLower = cubeDimToAdd.DimensionObject?.GenerateNamedObjectId().ToLowerInvariant();  // dim name is null for role-playing dimensions

            // Dimension is the Date dimension.
            if (cubeDimToAdd.DimensionObject != null && cubeDimToAdd.DimensionObject.BI4Name == "Date")
            {
                var ourTable = tabMgObj.Parent.Parent.ModelObject.AllTables.FirstOrDefault(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower);
                if (ourTable != null)
                {
                    if (cubeDimToAdd.Table.Name != ourTable.Name)
                    {
                        error = "Another item with same insensitive name found (" + ourTable.Name + ").";
                        return false;
                    }
                    else
                    {
                        // Checking if we can create a role-playing dimension from a Date dimension
                        // Note that the Date table does not have name build like this " dim name | dim db path " so we cannot check as the table above
                        var cubeDimParams = ourTable.Description.Split('|');
                        // Only the second '|' part is compared, against "date" in lower case. With
                        // fewer than two parts, the clash is refused.
                        if (cubeDimParams.Length <= 1 || cubeDimParams[1].ToLowerInvariant() != "date")
                        {
                            error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                            return false;
                        }
                    }
                }

                // An accepted crit.
                if (!CanCreateFactDimRelationship(tabMgObj, cubeDimToAdd, out error)) return false;
            }
            // Accessing a new dimension.
            else
            {
                // Refuses a null DimensionObject or a dimension id already used in the database.
                if (!tabMgObj.Parent.Parent.CanAdd(cubeDimToAdd.DimensionObject, out error))
                {
                    return false;
                }

                // ColumnOnFact is an accepted crit.
                var colOnFactLower = cubeDimToAdd.ColumnOnFact.Name.ToLowerInvariant();
                // The column that will be added on the fact must not clash, ignoring case, with
                // any existing fact column name.
                if (tabMgObj.Table.Columns.Any(x => x.Name.ToLowerInvariant() == colOnFactLower))
                {
                    error = string.Format("The '{0}' column with the same name already exists.", cubeDimToAdd.ColumnOnFact.Name);
                    return false;
                }

                // Avoid creating two tables with the same name
                if (cubeDimToAdd.Table != null && tabMgObj.Parent.Parent.ModelObject.AllTables.Any(x => x.Name.ToLowerInvariant() == cubeDimNameLower))
                {
                    error = string.Format("The '{0}' table with the same name already exists.", cubeDimToAdd.Table.Name);
                    return false;
                }
            }


            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="tabMgObj">Destination fact.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        internal static bool CanAdd(this TabularMeasureGroupObject tabMgObj, CubeDimensionFromOptionField cubeDimToAdd, out string error)
        {
            // The relationship check runs before any branch, so both existing and new actions are
            // refused when the fact already links to this table.
            if (!CanCreateFactDimRelationship(tabMgObj, cubeDimToAdd, out error)) return false;

            var cubeDimNameLower = cubeDimToAdd.GenerateNamedObjectId().ToLowerInvariant();
            var dimNameLower = cubeDimToAdd.DimensionObject?.GenerateNamedObjectId().ToLowerInvariant();

            switch (cubeDimToAdd.Action)
            {
                // An existing action needs a DimensionObject. A missing one is reported before any
                // table lookup.
                case CubeDimensionObjectAction.Existing:
                    if (!cubeDimToAdd.CheckExistingDimension(out error)) return false;
                    var ourTable = tabMgObj.Parent.Parent.ModelObject.AllTables.FirstOrDefault(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower);

                    if (ourTable != null)
                    {
                        if (cubeDimToAdd.Table.Name != ourTable.Name)
                        {
                            error = "Another item with same insensitive name found (" + ourTable.Name + ").";
                            return false;
                        }
                        else
                        {
                            var cubeDimParams = ourTable.Description.Split('|');
                            // Reuse is allowed only when the description reads "option-field
                            // kind|dimension id". The id is compared in lower case; anything else
                            // is a duplicate.
                            if (cubeDimParams.Length <= 1 || cubeDimParams[1].ToLowerInvariant() != dimNameLower || cubeDimParams[0] != CustObjType.BI4CubeDimFromOptionField.EnumDesc())
                            {
                                error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                                return false;
                            }
                        }
                    }

                    break;
                case CubeDimensionObjectAction.New:
                // Any unlisted action is treated as a new dimension.
                default:
                    if (!tabMgObj.Parent.Parent.CanAdd(cubeDimToAdd.DimensionObject, out error))
                    {
                        return false;
                    }
                    // Name is an accepted crit.
                    if (tabMgObj.Parent.Parent.ModelObject.AllTables.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower))
                    {
                        error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                        return false;
                    }

                    break;
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="tabMgObj">Destination fact.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        internal static bool CanAdd(this TabularMeasureGroupObject tabMgObj, CubeDimensionFromTablesUnion cubeDimToAdd, out string error)
        {
            // The relationship check runs first for both existing and new actions.
            if (!CanCreateFactDimRelationship(tabMgObj, cubeDimToAdd, out error)) return false;

            var cubeDimNameLower = cubeDimToAdd.GenerateNamedObjectId().ToLowerInvariant();
            var dimNameLower = cubeDimToAdd.DimensionObject?.GenerateNamedObjectId().ToLowerInvariant();

            switch (cubeDimToAdd.Action)
            {
                case CubeDimensionObjectAction.Existing:
                    if (!cubeDimToAdd.CheckExistingDimension(out error)) return false;
                    var ourTable = tabMgObj.Parent.Parent.ModelObject.AllTables.FirstOrDefault(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower);

                    if (ourTable != null)
                    {
                        if (cubeDimToAdd.Table.Name != ourTable.Name)
                        {
                            error = "Another item with same insensitive name found (" + ourTable.Name + ").";
                            return false;
                        }
                        else
                        {
                            var cubeDimParams = ourTable.Description.Split('|');
                            // Reuse is allowed only when the description reads "multiple-tables
                            // kind|dimension id". The id is compared in lower case; anything else
                            // is a duplicate.
                            if (cubeDimParams.Length <= 1 || cubeDimParams[1].ToLowerInvariant() != dimNameLower || cubeDimParams[0] != CustObjType.BI4CubeDimFromMultipleTables.EnumDesc())
                            {
                                error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                                return false;
                            }
                        }
                    }
                    
                    break;
                case CubeDimensionObjectAction.New:
                // Any unlisted action is treated as a new dimension.
                default:
                    if (!tabMgObj.Parent.Parent.CanAdd(cubeDimToAdd.DimensionObject, out error))
                    {
                        return false;
                    }
                    // Name is an accepted crit.
                    if (tabMgObj.Parent.Parent.ModelObject.AllTables.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower))
                    {
                        error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                        return false;
                    }

                    break;
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="tabMgObj">Destination fact.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        internal static bool CanAdd(this TabularMeasureGroupObject tabMgObj, CubeDimensionFromTable cubeDimToAdd, out string error)
        {
            var cubeDimNameLower = cubeDimToAdd.GenerateNamedObjectId().ToLowerInvariant();
            // Warn: table may have no caption if it is a Company table
            var dimNameLower = cubeDimToAdd.DimensionObject?.GenerateNamedObjectId().ToLowerInvariant();

            // NOTE:
            // Improved support for Company ID (if we did not force the "Use Company" then the rel name remains the same)
            // Jira: BI-3782: "Two Fact dim rel are created instead of one when both Use Company ID and Company dim are use".
            if (cubeDimToAdd.DimensionObject != null && cubeDimToAdd.DimensionObject.CustomizationType == CustObjType.FrameworkDimCompany)
            {
                // For a company dimension, the conflict is judged by relationship name rather than
                // by target table. This lets the fact keep one relationship to the company table
                // even when other relationships to that table exist.
                var relName = tabMgObj.GetFactDimRelationshipName(cubeDimToAdd);
                if (!CanCreateFactDimRelationship(tabMgObj, cubeDimToAdd, relName, out error)) return false;
            }
            else
            {
                // An accepted crit.
                if (!CanCreateFactDimRelationship(tabMgObj, cubeDimToAdd, out error)) return false;
            }

            // Existing is a flag here rather than an action value; false means a new dimension
            // that must pass the database check.
            if (cubeDimToAdd.Existing)
            {
                if (!cubeDimToAdd.CheckExistingDimension(out error)) return false;
                // Table is an accepted crit in existing cases.
                var ourTable = tabMgObj.Parent.Parent.ModelObject.AllTables.FirstOrDefault(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower);

                if (ourTable != null)
                {
                    // A table with the same id but a different name is a case-insensitive clash.
                    // The description test below runs only when the names match.
                    if (cubeDimToAdd.Table.Name != ourTable.Name)
                    {
                        error = "Another item with same insensitive name found (" + ourTable.Name + ").";
                        return false;
                    }

                    var cubeDimParams = ourTable.Description.Split('|');
                    // The refusal needs two things to hold at once. First, the existing table's
                    // description must fail to match: it has fewer than two '|' parts, or its
                    // second part differs from the lowered dimension id, or its first part is none
                    // of the three accepted cube dimension kinds. Second, the new dimension must
                    // not be a company dimension reusing a table whose description starts with the
                    // company kind. So a company dimension may reuse a table tagged as a company
                    // table.
                    if ((cubeDimParams.Length <= 1
                            || cubeDimParams[1].ToLowerInvariant() != dimNameLower
                            || (cubeDimParams[0] != CustObjType.BI4CubeDimFromTable.EnumDesc()
                                && cubeDimParams[0] != CustObjType.BI4CubeDimCustom.EnumDesc()
                                && cubeDimParams[0] != CustObjType.BI4CubeDimFromTableUnusedOnFacts.EnumDesc()))
                        && (!(cubeDimToAdd.DimensionObject != null && cubeDimToAdd.DimensionObject.CustomizationType == CustObjType.FrameworkDimCompany)
                            || cubeDimParams[0] != CustObjType.FrameworkDimCompany.EnumDesc()))
                    {
                        error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                        return false;
                    }
                }
            }
            else
            {
                // Refuses a null DimensionObject or a dimension id already used in the database.
                if (!tabMgObj.Parent.Parent.CanAdd(cubeDimToAdd.DimensionObject, out error))
                {
                    return false;
                }
                // Avoid creating two tables with the same name
                if (tabMgObj.Parent.Parent.ModelObject.AllTables.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower))
                {
                    error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                    return false;
                }
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="tabMgObj">Destination fact.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        internal static bool CanAdd(this TabularMeasureGroupObject tabMgObj, CubeDimensionCustom cubeDimToAdd, out string error)
        {
            var cubeDimNameLower = cubeDimToAdd.GenerateNamedObjectId().ToLowerInvariant();
            var dimNameLower = cubeDimToAdd.DimensionObject?.GenerateNamedObjectId().ToLowerInvariant();

            // NOTE:
            // Improved support for Company ID (if we did not force the "Use Company" then the rel name remains the same)
            // Jira: BI-3782: "Two Fact dim rel are created instead of one when both Use Company ID and Company dim are use".
            if (cubeDimToAdd.DimensionObject != null && cubeDimToAdd.DimensionObject.CustomizationType == CustObjType.FrameworkDimCompany)
            {
                // For a company dimension, the conflict is judged by relationship name rather than
                // by target table, the same as for table-based dimensions.
                var relName = tabMgObj.GetFactDimRelationshipName(cubeDimToAdd);
                if (!CanCreateFactDimRelationship(tabMgObj, cubeDimToAdd, relName, out error)) return false;
            }
            else
            {
                // An accepted crit.
                if (!CanCreateFactDimRelationship(tabMgObj, cubeDimToAdd, out error)) return false;
            }

            // Custom dimensions are always treated as existing, so a DimensionObject is required.
            if (!cubeDimToAdd.CheckExistingDimension(out error)) return false;
            // Table is an accepted crit in existing cases.
            var ourTable = tabMgObj.Parent.Parent.ModelObject.AllTables.FirstOrDefault(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == cubeDimNameLower);
            if (ourTable != null)
            {
                // A table named "company" may be shared without further checks when the parent
                // fact does not use the company id. This early success skips the table-name and
                // description checks below. When Parent or its FactObject is null, it does not
                // apply and the normal checks run.
                if (cubeDimNameLower.Equals("company") && cubeDimToAdd.Parent?.FactObject != null && !cubeDimToAdd.Parent.FactObject.UseCompanyID)
                {
                    error = null;
                    return true;
                }
                if (cubeDimToAdd.Table.Name != ourTable.Name)
                {
                    error = "Another item with same insensitive name found (" + ourTable.Name + ").";
                    return false;
                }

                var cubeDimParams = ourTable.Description.Split('|');
                // This is the same two-part rule as the table-based check. An existing table whose
                // description is "kind|dimension id" is reused when the kind is accepted and the
                // id matches, case-insensitively. A company dimension may also reuse a table
                // tagged with the company kind.
                if ((cubeDimParams.Length <= 1
                        || cubeDimParams[1].ToLowerInvariant() != dimNameLower
                        || (cubeDimParams[0] != CustObjType.BI4CubeDimFromTable.EnumDesc()
                            && cubeDimParams[0] != CustObjType.BI4CubeDimCustom.EnumDesc()
                            && cubeDimParams[0] != CustObjType.BI4CubeDimFromTableUnusedOnFacts.EnumDesc()))
                    && (!(cubeDimToAdd.DimensionObject != null && cubeDimToAdd.DimensionObject.CustomizationType == CustObjType.FrameworkDimCompany)
                        || cubeDimParams[0] != CustObjType.FrameworkDimCompany.EnumDesc()))
                {
                    error = string.Format("Item '{0}' already exists in the collection.", cubeDimToAdd.BI4Name);
                    return false;
                }
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact (doesn't need any validation).
        /// </summary>
        /// <param name="tabMgObj">Destination fact.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        internal static bool CanAdd(this TabularMeasureGroupObject tabMgObj, CubeDimensionGlobal cubeDimToAdd, out string error)
        {
            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if a relationship can be created between fact and cubeDimension
        /// </summary>
        /// <param name="tabMgObj">Destination measure group.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        private static bool CanCreateFactDimRelationship(TabularMeasureGroupObject tabMgObj, CubeDimensionBase cubeDimToAdd, out string error)
        {
            // Any relationship from the fact table to a table with this name blocks the addition,
            // whatever its name. Table names are compared in lower case, so "Date" and "DATE"
            // collide.
            var cubeDimTableNameLower = cubeDimToAdd.Table.Name.ToLowerInvariant();

            // No active relationship can exist between any two tables.
            if (tabMgObj.Parent.Parent.ModelObject.Model.Relationships.Where(x => x.FromTable == tabMgObj.Table) is var r
                && r != null
                && r.Any(x => x.ToTable != null && x.ToTable.Name.ToLowerInvariant() == cubeDimTableNameLower))
            {
                error = $"An active relationship already exists between {cubeDimToAdd.Table.Name} and {tabMgObj.Table.Name}.";
                return false;
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if a relationship can be created between fact and cubeDimension
        /// </summary>
        /// <param name="tabMgObj">Destination measure group.</param>
        /// <param name="cubeDimToAdd">The cubeDimension to be added.</param>
        /// <param name="relationshipName">Rel name to be used in check</param>
        /// <param name="error">If not validated, the detailed reason why Cube dimension cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified cubeDimension element can be added or not.</returns>
        private static bool CanCreateFactDimRelationship(TabularMeasureGroupObject tabMgObj, CubeDimensionBase cubeDimToAdd, string relationshipName, out string error)
        {
            // Throws when relationshipName is null. Callers pass the name the fact would give this
            // relationship.
            var relNameLower = relationshipName.ToLowerInvariant();
            // Only relationships leaving the fact table are considered. A match is by relationship
            // name, ignoring case, so two relationships to the same table with different names are
            // allowed.
            if (tabMgObj.Parent.Parent.ModelObject.Model.Relationships.Where(x => x.FromTable == tabMgObj.Table) is var r
                && r != null
                && r.Any(x => x.Name.ToLowerInvariant() == relNameLower))
            {
                error = $"An active relationship already exists between {cubeDimToAdd.Table.Name} and {tabMgObj.Table.Name}.";
                return false;
            }

            error = null;
            return true;
        }


        /// <summary>
        ///  Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="fact">Destination fact.</param>
        /// <param name="measureToAdd">The measure to be added.</param>
        /// <param name="error">If not validated, the detailed reason why measure cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified measure element can be added or not.</returns>
        internal static bool CanAdd(this TabularMeasureGroupObject fact, BaseMeasureObject measureToAdd, out string error)
        {
            // Base measures are backed by a data column, so the column checks apply in addition to
            // the name checks.
            if (!fact.CheckDataColumnMeasureName(measureToAdd, out error)) return false;

            error = null;
            return true;
        }

        internal static bool CanAdd(this TabularMeasureGroupObject fact, CustomMeasureObject measureToAdd, out string error)
        {
            if (!fact.CheckDataColumnMeasureName(measureToAdd, out error)) return false;

            error = null;
            return true;
        }

        internal static bool CanAdd(this TabularMeasureGroupObject fact, DaxMeasureObject measureToAdd, out string error)
        {
            // DAX measures have no data column; only the name checks apply.
            if (!fact.CheckMeasureName(measureToAdd, out error)) return false;

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="fact">Destination fact.</param>
        /// <param name="measureObj">The measure to be added.</param>
        /// <param name="error">If not validated, the detailed reason why measure cannot be added in fact.</param>
        /// <returns>A value indicating whether the specified measure element can be added or not.</returns>
        internal static bool CheckDataColumnMeasureName(this TabularMeasureGroupObject fact, DataColumnMeasureObjectBase measureObj, out string error)
        {
            // DataColumn must be non-null; the id of the column backing the measure is what is
            // checked.
            var measDataColLower = TabularUtils.GenerateNamedObjectId(measureObj.DataColumn).ToLowerInvariant();

            // The measure name rules are checked first, so a name clash is reported before a
            // column clash.
            if (!fact.CheckMeasureName(measureObj, out error))
            {
                return false;
            }

            // DataColumn is an accepted crit.
            if (fact.Parent.Parent.ModelObject.AllMeasures.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == measDataColLower))
            {
                error = $"The '{measureObj.BI4Name}' column with the same name already exists.";
                return false;
            }

            // Measure with same name cannot exist in the table
            if (fact.Table.Columns.Any(x => x != measureObj.DataColumn && TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == measDataColLower))
            {
                error = $"Measure '{measureObj.BI4Name}' with same name already exists in collection.";
                return false;
            }

            error = null;
            return true;
        }

        internal static bool CheckMeasureName(this TabularMeasureGroupObject fact, MeasureObjectBase measureObj, out string error)
        {
            var measNameLower = measureObj.GenerateNamedObjectId().ToLowerInvariant();

            // Name is an accepted crit.
            if (fact.Parent.Parent.ModelObject.AllMeasures.Any(x => x != measureObj.Measure && TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == measNameLower))
            {
                error = $"Measure '{measureObj.BI4Name}' with same name already exists in collection.";
                return false;
            }

            // Column with same name of a measure name cannot exist in the table
            if (fact.Table.Columns.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == measNameLower))
            {
                error = $"The '{measureObj.BI4Name}' column with the same name already exists.";
                return false;
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in fact.
        /// </summary>
        /// <param name="fact">Destination fact.</param>
        /// <param name="extendedMeasure">The measure to be added.</param>              
        /// <returns>A value indicating whether the specified measure element can be added or not.</returns>
        internal static bool CanAdd(this TabularMeasureGroupObject fact, Microsoft.AnalysisServices.Tabular.Measure extendedMeasure)
        {
            // The measure is compared with every measure in the model except itself, ignoring
            // case. No reason is returned.
            if (fact.Parent.Parent.ModelObject.AllMeasures.Any(x => x != extendedMeasure && TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == TabularUtils.GenerateNamedObjectId(extendedMeasure).ToLowerInvariant()))
            {
                return false;
            }

            return true;
        }

        internal static bool CheckExistingDimension(this CubeDimensionBase cubeDimensionBase, out string error)
        {
            // Existing cube dimensions require a DimensionObject to compare against. The success
            // path leaves an empty error string rather than null.
            if (cubeDimensionBase.DimensionObject == null)
            {
                error = "Dimension object item is missing!";
                return false;
            }

            error = string.Empty;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in database.
        /// </summary>
        /// <param name="database">The customization database.</param>
        /// <param name="dimToAdd">The dimension to be added.</param>
        /// <param name="error">If not validated, the detailed reason why dimension cannot be added in database.</param>
        /// <returns>A value indicating whether the specified dimension element can be added or not.</returns>
        internal static bool CanAdd(this CustomizationTabularDatabase database, TabularDimensionObject dimToAdd, out string error)
        {
            // Argument is NULL.
            if (dimToAdd == null)
            {
                error = "Dimension object item is missing!";
                return false;
            }

            // perm: [BI4Name] can be only one for each dimension object
            var dimNameLower = dimToAdd.GenerateNamedObjectId().ToLowerInvariant();
            // check if dimension exists in dimension objects collection
            if (database.DimensionObjects.Any(x => x.GenerateNamedObjectId().ToLowerInvariant() == dimNameLower))
            {
                error = $"Another 'Dimension' object has the '{dimToAdd.BI4Name}' name.";
                return false;
            }

            // all ok
            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in dimension.
        /// </summary>
        /// <param name="dimension">The dimension in which attribute to be added.</param>
        /// <param name="attributeToAdd">The dimension attribute to be added.</param>
        /// <param name="error">If not validated, the detailed reason why attribute cannot be added in dimension.</param>
        /// <returns>A value indicating whether the specified attribute element can be added or not.</returns>
        internal static bool CanAdd(this TabularDimensionObject dimension, BaseAttributeObject attributeToAdd, out string error)
        {
            var attNameLower = attributeToAdd.GenerateNamedObjectId().ToLowerInvariant();

            // Name is an accepted crit.
            if (dimension.Table.Columns.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == attNameLower))
            {
                error = $"Attribute '{attributeToAdd.BI4Name}' already exists in collection.";
                return false;
            }

            error = null;
            return true;
        }

        internal static bool CanAdd(this TabularDimensionObject dimension, CustomAttributeObject attributeToAdd, out string error)
        {
            var attNameLower = attributeToAdd.GenerateNamedObjectId().ToLowerInvariant();

            // Name is an accepted crit.
            if (dimension.Table.Columns.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == attNameLower))
            {
                error = $"Attribute '{attributeToAdd.BI4Name}' already exists in collection.";
                return false;
            }
            error = null;
            return true;
        }

        internal static bool IsAttributeNameValid(this TabularDimensionObject dimension, AttributeObject attributeToAdd, out string error)
        {
            var attNameLower = attributeToAdd.GenerateNamedObjectId().ToLowerInvariant();
            // Hierarchy with same name of another column name cannot exist in the dimension
            if (dimension.Table.Hierarchies.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == attNameLower))
            {
                error = $"The dimension '{dimension.BI4Name}' contains a Hierarchy with the same name. Please rename one of them.";
                return false;
            }
            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in dimension.
        /// </summary>
        /// <param name="dimension">The dimension in which hierarchy to be added.</param>
        /// <param name="hierarchyToAdd">The dimension hierarchy to be added.</param>
        /// <param name="error">If not validated, the detailed reason why hierarchy cannot be added in dimension.</param>
        /// <returns>A value indicating whether the specified hierarchy can be added or not.</returns>
        internal static bool CanAdd(this TabularDimensionObject dimension, HierarchyObject hierarchyToAdd, out string error)
        {
            var hieNameLower = hierarchyToAdd.GenerateNamedObjectId().ToLowerInvariant();

            // Name is an accepted crit.
            if (dimension.Table.Hierarchies.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == hieNameLower))
            {
                error = $"Hierarchy '{hierarchyToAdd.BI4Name}' already exists in collection.";
                return false;
            }

            error = null;
            return true;
        }

        internal static bool IsHierarchyNameValid(this TabularDimensionObject dimension, HierarchyObject hierarchyToAdd, out string error)
        {
            var hieNameLower = hierarchyToAdd.GenerateNamedObjectId().ToLowerInvariant();
            // Hierarchy with same name of another column name cannot exist in the dimension
            if (dimension.Table.Columns.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == hieNameLower))
            {
                error = $"The dimension '{dimension.BI4Name}' contains a Column with the same name. Please rename one of them.";
                return false;
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in hierarchy.
        /// </summary>
        /// <param name="hierarchy">The hierarchy in which level to be added.</param>
        /// <param name="levelToAdd">The hierarchy level to be added.</param>
        /// <param name="error">If not validated, the detailed reason why level cannot be added in hierarchy.</param>
        /// <returns>A value indicating whether the specified level can be added or not.</returns>
        internal static bool CanAdd(this HierarchyObject hierarchy, LevelObject levelToAdd, out string error)
        {
            var levelNameLower = levelToAdd.GenerateNamedObjectId().ToLowerInvariant();

            // Name is an accepted crit.
            if (hierarchy.Hierarchy.Levels.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == levelNameLower))
            {
                error = $"Level '{levelToAdd.BI4Name}' already exists in collection.";
                return false;
            }

            error = null;
            return true;
        }

        /// <summary>
        ///   Checks if the specified element can be added in database.
        /// </summary>
        /// <param name="database">The customization database.</param>
        /// <param name="dimCalcGroupToAdd">The dimension calculation group to be added.</param>
        /// <param name="error">If not validated, the detailed reason why dimension calculation group cannot be added in database.</param>
        /// <returns>A value indicating whether the specified dimension calculation group can be added or not.</returns>
        internal static bool CanAdd(this CustomizationTabularDatabase database, TabularDimCalcGroupObject dimCalcGroupToAdd, out string error)
        {
            if (!CheckEmptyName(dimCalcGroupToAdd.BI4Name, out error)) return false;

            // perm: [BI4Name] can be only one for each dimension object
            var dimCalcGroupNameLower = dimCalcGroupToAdd.GenerateNamedObjectId().ToLowerInvariant();

            // check if dimension calculation group exists in tables collection
            if (!dimCalcGroupToAdd.IsAddedInParentCollection && dimCalcGroupToAdd.Parent != null && dimCalcGroupToAdd.Parent.ModelObject != null && dimCalcGroupToAdd.Parent.ModelObject.AllTables != null && dimCalcGroupToAdd.Parent.ModelObject.AllTables.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == dimCalcGroupNameLower))
            {
                error = $"Item '{dimCalcGroupToAdd.BI4Name}' already exists in the tables collection.";
                return false;
            }

            // all ok
            error = "";
            return true;
        }

        internal static bool CanAdd(this Table table, Measure measure)
        {
            var measureNameLower = TabularUtils.GenerateNamedObjectId(measure).ToLowerInvariant();
            // Only measures of this one table are compared, ignoring case; measures on other
            // tables are not considered.
            if (!table.Measures.Any(x => TabularUtils.GenerateNamedObjectId(x).ToLowerInvariant() == measureNameLower)) return true;

            return false;
        }

        public static bool CheckEmptyName(string name, out string error)
        {
            // Null, empty and whitespace-only names are all refused.
            if (string.IsNullOrWhiteSpace(name))
            {
                error = "The 'Name' property must be specified.";
                return false;
            }

            error = null;
            return true;
        }
    }
}
