/*
 * Models a user-built hierarchy as an ordered list of levels, each tied to a dimension attribute.
 * AddNewLevel appends a level and links it to the previous level's attribute. RemoveLevel takes a
 * level out, renumbers the images of the levels after it and records it in RemovedLevels.
 * BI4Dimension later reads LevelCollection and RemovedLevels to add and delete levels on the
 * server hierarchy.
 */
namespace RenveRex.Model.General.AnalysisDatabase
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    public class BI4DimensionHierarchy : TalneLioObject
    {
        private ObservableCollection<BI4DimensionHierarchyLevel> levelCollection;

        public BI4DimensionHierarchy(int index)
        {
            // Name and ID are the same string, e.g. index 3 gives "Hierarchy_3".
            Name = "Hierarchy_" + index;
            LevelCollection = new ObservableCollection<BI4DimensionHierarchyLevel>();
            ID = Name;
            GetLevelImage();
            RemovedLevels = new List<BI4DimensionHierarchyLevel>();
        }
        public void GetLevelImage()
        {
            CreateImage("RenveRexNAV;component/Assets/views/Metro/ModuleView/Hierarchy/hierarchy_1.png");
        }
        private BI4DimensionAttribute CreateNewAttribute(string name, string table, string column, System.Data.OleDb.OleDbType type = System.Data.OleDb.OleDbType.WChar, int columnLength = 256)
        {
            return new BI4DimensionAttribute(name, table, column, type, columnLength);
        }

        public ObservableCollection<BI4DimensionHierarchyLevel> LevelCollection 
        {
            get
            {
                return levelCollection;
            }
            set
            {
                levelCollection = value;
            }
        }


        public BI4DimensionHierarchyLevel AddNewLevel()
        {
            // Returns null while any level still lacks an attribute. This also guarantees that the
            // previous level read below has an attribute.
            if (LevelCollection.Count(lc => lc.DimensionAttribute == null) > 0)
                return null;
            // levelCount is the 1-based position of the new level. For example, with two existing
            // levels the new one is "Level_3" and is related to the attribute ID of the level at
            // index 1.
            int levelCount = LevelCollection.Count + 1;
            BI4DimensionHierarchyLevel level = new BI4DimensionHierarchyLevel("Level_" + levelCount, levelCount);
            level.IsEnabled = true;
            level.Parent = this;
            LevelCollection.Add(level);
            if (levelCount > 1)
            {
                level.AttributeRelationShip = LevelCollection[levelCount - 2].DimensionAttribute.ID;
            }
            return level;
        }

        public List<BI4DimensionAttribute> Check4DuplicateLevels()
        {
            // Levels are grouped by their attribute, so two levels with no attribute produce a
            // null entry in the result.
            var duplicateKeys = LevelCollection
                                                .GroupBy(l => l.DimensionAttribute)
                                                .Where(g => g.Count() > 1)
                                                .Select(g => g.Key);
            return duplicateKeys.ToList();
        }

        public void AddLevel(BI4DimensionHierarchyLevel myLevel)
        {
            myLevel.Parent = this;
            LevelCollection.Add(myLevel);
        }

        public void RemoveLevel(BI4DimensionHierarchyLevel level)
        {
            int index = LevelCollection.IndexOf(level);
            LevelCollection.Remove(level);

            RemovedLevels.Add(level);
            level = null;
            // Levels after the removed one shift down one index and get the image for their new
            // 1-based position. For example, removing index 1 of four gives the remaining two
            // later levels images 2 and 3.
            for (int i = index; i < LevelCollection.Count; i++)
            {
                LevelCollection[i].ChangeLevelImage(i + 1);
            }
        }

        public List<BI4DimensionHierarchyLevel> RemovedLevels { get; set; }
    }
}
