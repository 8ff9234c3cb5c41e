/*
 * Builds the WPF menus, context menus and tree views of the module editor from the module
 * repository and from parsed SQL statement objects. Flat ListItem lists come from the selected
 * dimensions or a statement's columns, and TreeListViewNodeCollection trees come from the modules,
 * a statement's tables, joins, filters and groupings, or a table and column picker with search.
 * Most tree nodes are made through NodeFromSqlObject, which names a node and tags it with a
 * numeric ID by the SQL object's type. The repository and license provider are imports, so the
 * constructor composes the instance before any repository-based menu is built.
 */
using RenveRex.Data.Module;
using RenveRex.Model.General;
using RenveRex.Model.General.SqlObjects;
using RenveRex.Model.SqlObjects;
using RenveRex.Model.UI.TreeView;
using RenveRex.Model.Wizard;
using RenveRex.Utility;
using RenveRex.Common.Controls.TreeListView.Tree;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel.Composition;
using RenveRex.Mef;
using RenveRex.Data;
using RenveRex.Model.General.DevelopmentWizard;
using DataTemplate = System.Windows.DataTemplate;
using System.Windows.Markup;
using System.Windows.Media.Imaging;

namespace RenveRex.Common.HelpClasses
{
    /// <summary>
    /// Each instance composes itself on construction, and its methods take the list or collection
    /// they fill as an argument rather than keeping menu state of their own.
    /// </summary>
    public class ModelMenuBuilder
    {
        /// <summary>
        /// Set only through MEF composition, so RefreshMenu and RefreshModules depend on the
        /// constructor's ReComposePart call having run first.
        /// </summary>
        [Import(typeof(IModuleRepository))]
        private IModuleRepository ModuleRepository { get; set; }

        /// <summary>
        /// Returns a new list filled by RefreshMenu, so the two methods always produce the same
        /// content.
        /// </summary>
        public List<ListItem> CreateListMenu()
        {
            var tableGroupMenu = new List<ListItem>();
            RefreshMenu(tableGroupMenu);
            return tableGroupMenu;
        }
        /// <summary>
        /// Clears the given list before refilling it, so calling it again on the same list replaces
        /// the entries rather than adding duplicates. Only dimensions whose IsSelected is true are
        /// listed, in repository order.
        /// </summary>
        public void RefreshMenu(List<ListItem> menu)
        {
            menu.Clear();
            foreach (var item in ModuleRepository.AllDimensions.Where(d=>d.IsSelected))
            {
                 // The dimension itself travels in Item so a handler can reach it from the clicked
                 // entry, and its edit flag is copied over so the list follows the dimension's
                 // editability.
                 var litem = new ListItem(item.FriendlyName) { Item = item, Image = item.Image};
                 litem.IsEditable = item.IsEditable;
                menu.Add(litem);
            }
        }

        /// <summary>
        /// Each child item is cast to SqlColumn by the foreach, so a statement whose children
        /// include other object types throws InvalidCastException. The node is built only to obtain
        /// its Item, which is the column itself, so passing a null parent leaves no tree behind.
        /// </summary>
        public List<ListItem> CreateModelListMenu(SqlStatement stmt)
        {

            List<ListItem> result = new List<ListItem>();
            foreach (SqlColumn column in stmt.ChildItems)
            {

                TreeListViewNode col = NodeFromSqlObject(column, null);
                ListItem item = new ListItem(column.DisplayName) { Item = col.Item };
                item.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/attribute.png", UriKind.RelativeOrAbsolute));

                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Same as CreateModelListMenu but without an Item, so the entries carry only a display
        /// name and the attribute icon.
        /// </summary>
        public List<ListItem> CreateAttributesList(SqlStatement stmt)
        {
            List<ListItem> result = new List<ListItem>();

            foreach (SqlColumn column in stmt.ChildItems)
            {
                ListItem item = new ListItem(column.DisplayName);
                item.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/attribute.png", UriKind.RelativeOrAbsolute));
                result.Add(item);
            }

            return result;
        }



        #region STRUCTURE NODES

        /// <summary>
        /// Publicly settable; CreateMenu reads DimensisonsNode but nothing in this class assigns
        /// either node.
        /// </summary>
        public TreeListViewNode DimensisonsNode { get; set; }
        public TreeListViewNode CubesNode { get; set; }

        /// <summary>
        /// Composition here fills the Import properties, ModuleRepository and LicenseProvider, so
        /// the object is usable right after construction.
        /// </summary>
        public ModelMenuBuilder()
        {
            MefLibrary.ReComposePart(this, true);
            
        }
        #endregion

        #region MODEL TREE

        /// <summary>
        /// Adds DimensisonsNode to the new root and then calls RefreshModules, which clears the
        /// root's children before adding module nodes.
        /// </summary>
        public TreeListViewNodeCollection CreateMenu()
        {
            TreeListViewNodeCollection menu = new TreeListViewNodeCollection();

            menu.Root.Children.Add(DimensisonsNode);
            RefreshModules(menu);
            return menu;
        }
        /// <summary>
        /// Clears the root first, so repeated refreshes leave only the currently selected
        /// dimensions, each as a top-level node carrying the module as its item and tagged with ID
        /// 2.
        /// </summary>
        public void RefreshModules(TreeListViewNodeCollection model)
        {
            model.Root.Children.Clear();
            foreach (var module in this.ModuleRepository.AllDimensions.Where(d=>d.IsSelected))
            {
                TreeListViewNode node = new TreeListViewNode(module.Name, module) { Image = module.Image, ID = 2 };
                model.Root.Children.Add(node);
            }

        }

        /// <summary>
        /// Recursively appends the node tree of a statement: sourceTable receives table and union
        /// group nodes, while parent receives the FILTERS and AGGREGATIONS groups. Recursive calls
        /// pass the same node as both, so nested statements keep all their nodes under one group
        /// node. Depth grows with each union and subquery level.
        /// </summary>
        public void FillNodes(TreeListViewNode sourceTable, SqlStatement stmt, TreeListViewNode parent)
        {

            // A union contributes one TABLE GROUP node per member statement; each member is cast
            // to SqlSelectStatement, so any other member type throws InvalidCastException.
            if (stmt is SqlUnion)
            {
                foreach (var member in (stmt as SqlUnion).Statments)
                {
                    SqlSelectStatement memberSelect = (SqlSelectStatement)member;

                    TreeListViewNode tableGroupNode = new TreeListViewNode(null) { Item = new SqlColumn("TABLE GROUP"), ID = 6 };
                    tableGroupNode.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/Hierarchy/hierarchy_1.png", UriKind.RelativeOrAbsolute));
                    sourceTable.Children.Add(tableGroupNode);
                    // The group node is both source and parent for the member, so its filters and
                    // aggregations sit beside its tables inside the group.
                    FillNodes(tableGroupNode, memberSelect, tableGroupNode);
                }


            }
            // Tested separately from the union check, so a statement matching both types runs both
            // branches.
            if (stmt is SqlSelectStatement)
            {

                SqlSelectStatement main = stmt as SqlSelectStatement;
                // These group nodes are built up front and attached to parent only at the end, and
                // only if they received children.
                TreeListViewNode _filterNodes = new TreeListViewNode(null) { Item = new SqlColumn("FILTERS"), ID = 3 };
                TreeListViewNode _aggregationNodes = new TreeListViewNode(null) { Item = new SqlColumn("AGGREGATIONS"), ID = 5 };
                _filterNodes.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/filters.png", UriKind.RelativeOrAbsolute));
                _aggregationNodes.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/agregacije.png", UriKind.RelativeOrAbsolute));

                // Flattens every table followed by its own joins, so each join is visited both as
                // a table entry and as a link candidate. Example: table A with join J onto B gives
                // tabs = [A, J].
                var tabs = new List<SqlObject>();
                foreach (SqlTable tab in main.Tables)
                {
                    tabs.Add(tab);
                    foreach (SqlJoin join in tab.JoinItems)
                        tabs.Add(join);
                }


                foreach (SqlObject tabo in tabs)
                {

                    /*
                     *
                     * JOIN TABLE
                     *            LINKS
                     *                    JOIN
                     *                            LEFTTABLE
                     *                            RIGHTTABLE
                     *                    JOIN
                     *
                     *
                     * */
                    SqlTable tab = null;
                    // A join entry stands for its joined table, so in the example above the second
                    // pass builds a node for B.
                    if (tabo is SqlTable)
                        tab = (SqlTable)tabo;
                    else
                        tab = ((SqlJoin)tabo).JoinItemTable;
                    TreeListViewNode _tabObject = NodeFromSqlObject(tab, sourceTable);

                    _tabObject.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/alttable.png", UriKind.RelativeOrAbsolute));

                    /* The tabs collection holds all tables and joins, so the joins of another table
                      * are filtered here: a join is shown under the current table when one of its
                      * conditions uses a column of this table, whether on the left or on the right side.
                      * */

                    sourceTable.Children.Add(_tabObject);

                    TreeListViewNode _linkNodes = new TreeListViewNode(null) { Item = new SqlColumn("LINKS"), ID = 3 };
                    _linkNodes.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/links.png", UriKind.RelativeOrAbsolute));
                    // Scans every join in the statement, not only this table's own joins. Joins
                    // whose joined table is the current table are skipped. Example: with J joining
                    // B on A.id = B.aid, J appears under A's LINKS but not under B.
                    foreach (SqlObject x in tabs)
                    {
                        if (x is SqlJoin && ((SqlJoin)x).JoinItemTable != tab)
                        {
                            var containsme = false;
                            // Each break leaves the condition loop after the first condition that
                            // touches the table, since one match is enough to list the join.
                            foreach (SqlObject ox in ((SqlJoin)x).JoinQual)
                                if (ox is SqlCondition)
                                {
                                    if (((SqlCondition)ox).operatorLeft is SqlColumn)
                                        if (((SqlColumn)((SqlCondition)ox).operatorLeft).OwnerTable == tab)
                                        {
                                            containsme = true;
                                            break;
                                        }
                                    if (((SqlCondition)ox).operatorRight is SqlColumn)
                                        if (((SqlColumn)((SqlCondition)ox).operatorRight).OwnerTable == tab)
                                        {
                                            containsme = true;
                                            break;
                                        }
                                }
                            if (containsme)
                            {
                                TreeListViewNode join = NodeFromSqlObject(x, _tabObject);
                                // Only left, right and natural joins get a named icon; for other
                                // join types g stays empty and the image URI points at the Joins
                                // folder itself.
                                string g = "";
                                if ((x as SqlJoin).JoinType == SqlJoinType.Left) g = "leftJoin.png";
                                if ((x as SqlJoin).JoinType == SqlJoinType.Right) g = "rightJoin.png";
                                if ((x as SqlJoin).JoinType == SqlJoinType.Natural) g = "naturalJoin.png";

                                join.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/Joins/" + g, UriKind.RelativeOrAbsolute));

                                _linkNodes.Children.Add(join);
                                // Every qualifier of the join is shown under it, including those
                                // that do not reference the current table, each tagged 2111.
                                foreach (SqlObject obj in ((SqlJoin)x).JoinQual)
                                {
                                    TreeListViewNode conditionNode = NodeFromSqlObject(obj, join);
                                    conditionNode.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/links.png", UriKind.RelativeOrAbsolute));
                                    conditionNode.ID = 2111;
                                    join.Children.Add(conditionNode);

                                }
                            }

                        }
                    }
                    // The LINKS node is attached only when at least one join qualified, so tables
                    // without links show no empty group.
                    if (_linkNodes.Children.Count > 0)
                        _tabObject.Children.Add(_linkNodes);
                    // A derived table recurses into its subquery under a DATA SOURCES node, which
                    // again serves as both source and parent for the nested statement.
                    if (tab.SubQuery != null)
                    {
                        TreeListViewNode dataSourcesNode = new TreeListViewNode(null) { Item = new SqlColumn("DATA SOURCES"), ID = 2 };
                        dataSourcesNode.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/tables.png", UriKind.RelativeOrAbsolute));
                        _tabObject.Children.Add(dataSourcesNode);
                        FillNodes(dataSourcesNode, tab.SubQuery, dataSourcesNode);
                    }
                }

                // Grouping items are added under AGGREGATIONS in statement order; their IDs come
                // from NodeFromSqlObject by type.
                foreach (SqlObject o in main.Grouping)
                {
                    TreeListViewNode _mainAgregationNode = NodeFromSqlObject(o, _aggregationNodes);
                    _mainAgregationNode.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/agregacije.png", UriKind.RelativeOrAbsolute));
                    _aggregationNodes.Children.Add(_mainAgregationNode);
                }

                // Filter nodes are forced to ID 31 whatever object type the filter entry is,
                // overriding the type-based ID.
                foreach (SqlObject o in main.Filters)
                {
                    TreeListViewNode _mainFilterNode = NodeFromSqlObject(o, _filterNodes);
                    _mainFilterNode.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/filter.png", UriKind.RelativeOrAbsolute));
                    _mainFilterNode.ID = 31;
                    _filterNodes.Children.Add(_mainFilterNode);
                }
                // Filters and aggregations are appended to parent after the loop, so they follow
                // the table nodes when sourceTable and parent are the same node.
                if (_filterNodes.Children.Count > 0)
                    parent.Children.Add(_filterNodes);
                if (_aggregationNodes.Children.Count > 0)
                    parent.Children.Add(_aggregationNodes);
            }
        }
        #endregion

        /// <summary>
        /// Appends the column as an editable root node and reports success; any exception while
        /// building or adding the node is swallowed and reported as false, leaving the tree
        /// unchanged only if the failure came before the add.
        /// </summary>
        public bool AddAttribute(SqlColumn col, TreeListViewNodeCollection model)
        {
            try
            {
                TreeListViewNode n = NodeFromSqlObject(col, model.Root);
                n.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/attribute.png", UriKind.RelativeOrAbsolute));
                n.IsEditable = true;
                model.Root.Children.Add(n);
                return true;
            }
            catch (Exception x)
            {
                return false;
            }
        }

        /// <summary>
        /// Same as AddAttribute but inserts at index 0, so the new column appears first among the
        /// root's children.
        /// </summary>
        public bool AddAttributeToStart(SqlColumn col, TreeListViewNodeCollection model)
        {
            try
            {
                TreeListViewNode n = NodeFromSqlObject(col, model.Root);
                n.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/attribute.png", UriKind.RelativeOrAbsolute));
                n.IsEditable = true;
                model.Root.Children.Insert(0, n);
                return true;
            }
            catch (Exception x)
            {
                return false;
            }
        }

        

        #region MODEL TREE

        /// <summary>
        /// Builds a flat tree with one attribute node per statement column under the root; each
        /// child item is cast to SqlColumn, so other child types throw.
        /// </summary>
        public TreeListViewNodeCollection CreateModelMenu(CustomDimension customDim, SqlStatement stmt)
        {
            TreeListViewNodeCollection menu = new TreeListViewNodeCollection();

            foreach (SqlColumn col in stmt.ChildItems)
            {
                TreeListViewNode n = NodeFromSqlObject(col, menu.Root);
                n.Image = new BitmapImage(new Uri("pack://application:,,,/RenveRexNAV;component/Assets/views/Metro/ModuleView/attribute.png", UriKind.RelativeOrAbsolute));

                menu.Root.Children.Add(n);
            }


            return menu;
        }

        /// <summary>
        /// Checks types in a fixed order and returns at the first match, so an object matching
        /// several checks gets the earlier branch's ID and label. Tables are tagged 21, columns 11,
        /// joins 211, filters 31, order-by items 41 and group-by items 51. Conditions and other
        /// SqlObjects keep the default ID, and other objects fall back to Name as their label. A
        /// null obj matches no check and returns null, so callers that set Image on the result then
        /// throw NullReferenceException.
        /// </summary>
        public TreeListViewNode NodeFromSqlObject(SqlObject obj, TreeListViewNode parent)
        {
            TreeListViewNode myItem = null;
            if (obj is SqlTable)
            {
                SqlTable table = (SqlTable)obj;
                myItem = new TreeListViewNode(table.DisplayName, obj, parent) { ID = 21 };

                return myItem;
            }
            if (obj is SqlColumn)
            {
                SqlColumn column = (SqlColumn)obj;
                myItem = new TreeListViewNode(column.DisplayName, obj, parent) { ID = 11 };
                return myItem;
            }
            if (obj is SqlJoin)
            {
                SqlJoin join = (SqlJoin)obj;
                myItem = new TreeListViewNode(join.DisplayName, join, parent) { ID = 211 };
                return myItem;
            }
            if (obj is SqlFilter)
            {
                SqlFilter filter = (SqlFilter)obj;
                myItem = new TreeListViewNode(filter.DisplayName, filter, parent) { ID = 31 };
                return myItem;
            }
            if (obj is SqlOrderByItem)
            {
                SqlOrderByItem orderByItem = (SqlOrderByItem)obj;
                myItem = new TreeListViewNode(orderByItem.DisplayName, orderByItem, parent) { ID = 41 };
                return myItem;
            }
            if (obj is SqlGroupByItem)
            {
                SqlGroupByItem groupByItem = (SqlGroupByItem)obj;
                myItem = new TreeListViewNode(groupByItem.DisplayName, groupByItem, parent) { ID = 51 };
                return myItem;
            }
            if (obj is SqlCondition)
            {
                SqlCondition cond = (SqlCondition)obj;
                myItem = new TreeListViewNode(cond.DisplayName, cond, parent);
                return myItem;
            }
            if (obj is SqlObject)
            {
                myItem = new TreeListViewNode(obj.Name, obj, parent);
                return myItem;
            }
            return myItem;

        }
        #endregion

        [Import]
        public ILicenseProvider LicenseProvider { get; set; }

        /// <summary>
        /// Only MenuIndex 1 produces items; any other index returns an empty ContextMenu.
        /// </summary>
        public ContextMenu CreatePopupMenu(int MenuIndex, DelegateCommand OpenTemplatedColumnCommand, DelegateCommand<SqlObject> AddItemCommand, CustomDimension customDim)
        {
            ContextMenu menu = new ContextMenu();
            if (MenuIndex == 1)
            {
                MenuItem menuItem = new MenuItem();
                menuItem.Header = "Add";
                menuItem.Command = AddItemCommand;
                // Add always passes a fresh SqlObject with an empty name as its command parameter,
                // while the templated column item passes no parameter.
                menuItem.CommandParameter = new SqlObject("");
                menu.Items.Add(menuItem);
                MenuItem templateColumnMenu = new MenuItem();
                templateColumnMenu.Header = "Add Templated Column";
                templateColumnMenu.Command = OpenTemplatedColumnCommand;
                menu.Items.Add(templateColumnMenu);
            }

            return menu;

        }



        /// <summary>
        /// Groups tables under fixed schema-like headers by matching the upper-cased TablePrefix
        /// against each group name as a substring. A table can land in several groups: prefix
        /// "dim_stage" becomes "DIM_STAGE", which contains both "STAGE" and "DIM", so it is listed
        /// twice. Tables matching no group are left out.
        /// </summary>
        public static TreeListViewNodeCollection BuildComboBoxMenu(IEnumerable<SqlTable> tables, bool full = false)
        {
            TreeListViewNodeCollection result = new TreeListViewNodeCollection();
            List<TreeListViewNode> groups = new List<TreeListViewNode>();
            groups.Add(new TreeListViewNode(null) { Name = "STAGE", ID = 0 });
            groups.Add(new TreeListViewNode(null) { Name = "HELP", ID = 0 });
            groups.Add(new TreeListViewNode(null) { Name = "SETUP", ID = 0 });
            groups.Add(new TreeListViewNode(null) { Name = "DIM", ID = 0 });
            groups.Add(new TreeListViewNode(null) { Name = "DBO", ID = 0 });
            if (tables != null)
            {
                foreach (SqlTable t in tables)
                {
                    foreach (TreeListViewNode g in groups)
                    {
                        if (t.TablePrefix.ToUpper().Contains(g.Name))
                        {
                            // With full set, the label adds the alias after a space, e.g.
                            // "Customer c"; otherwise it is the table name alone.
                            TreeListViewNode single = new TreeListViewNode(t.Name + (full ? " " + t.TableAlias : ""), t, g) { ID = 1 };
                            g.Children.Add(single);
                        }
                    }
                }
            }
            // Groups are added in the fixed order above, and groups that received no table are
            // dropped, so a null or empty table list yields an empty root.
            foreach (TreeListViewNode g in groups)
            {
                if (g.Children.Count > 0)
                    result.Root.Children.Add(g);
            }

            return result;
        }

        /// <summary>
        /// Builds a selectable table and column tree for choosing columns, filtered by a
        /// case-sensitive prefix search. Table nodes cannot be selected; column nodes carry the two
        /// callbacks. With an empty search every table and column is shown.
        /// </summary>
        public TreeListViewNodeCollection BuildTGTree(ReadOnlyCollection<SqlTable> UsedTables, List<SqlColumn> UsedColumns, string SearchText, Action<TableGroupInterface> Selected, Action<TableGroupInterface> UnSelected)
        {
            TreeListViewNodeCollection result = new TreeListViewNodeCollection();
            foreach (SqlTable tab in UsedTables)
            {
                bool columnMatched = false;
                bool tableMatched = false;
                TableGroupInterface t = new TableGroupInterface(tab);
                t.CanSelect = false;
                var tabNode = new TreeListViewNode(t.Description, t, null);


                // Example with SearchText "Cu": table "Customer" matches, so all its columns are
                // shown; table "Orders" does not, so only its columns starting with "Cu", such as
                // "CustomerId", are shown.
                if (!string.IsNullOrEmpty(SearchText) && t.Description.StartsWith(SearchText))
                    tableMatched = true;
                foreach (SqlColumn col in tab.ChildItems)

                {
                    TableGroupInterface c = new TableGroupInterface(col);
                    c.CanSelect = true;
                    c.Selected = Selected;
                    c.UnSelected = UnSelected;
                    // A column counts as already used when a used column has the same table name,
                    // table prefix and column name; the match is by these values, not by object
                    // identity.
                    var usedColumn = UsedColumns.FirstOrDefault(x => x.OwnerTable.Name == tab.Name && x.OwnerTable.TablePrefix == tab.TablePrefix && x.Name == col.Name);
                    if (usedColumn != null)
                        c.InitialState = true;
                    else
                        c.InitialState = false;
                    // InitialState records whether the column is already in use, while IsSelected
                    // is set to null after it.
                    c.IsSelected = null;
                    var colNode = new TreeListViewNode(c.Description, c, null);
                    if (!string.IsNullOrEmpty(SearchText))
                    {
                        if (c.Description.StartsWith(SearchText))
                        {
                            tabNode.Children.Add(colNode);
                            columnMatched = true;
                        }
                        else if (tableMatched)
                            tabNode.Children.Add(colNode);
                    }
                    else
                        tabNode.Children.Add(colNode);


                }
                // With a search, a table node is kept only if its own description or at least one
                // of its columns matched; otherwise the table is dropped along with its columns.
                if (!string.IsNullOrEmpty(SearchText))
                {
                    if (t.Description.StartsWith(SearchText))
                        result.Root.Children.Add(tabNode);
                    else if (columnMatched)
                        result.Root.Children.Add(tabNode);
                }
                else
                    result.Root.Children.Add(tabNode);
            }
            return result;
        }
    }
}
