/*
 * Represents one hierarchy level, shown with a numbered triangle image and bound to a dimension
 * attribute whose name it takes over.
 */
namespace RenveRex.Model.General.AnalysisDatabase
{
    using RenveRex.Utility;
    public class BI4DimensionHierarchyLevel : TalneLioObject
    {
        private BI4DimensionAttribute _dimensionAttribute = null;

        public BI4DimensionHierarchyLevel()
        {
            LevelIndex = 1;
            GetLevelImage(LevelIndex);
            Name = "Level";
            IsEnabled = false;
        }
        public BI4DimensionHierarchyLevel(string levelName, int levelIndex)
        {
            // The image index is capped at 12, e.g. index 15 uses Trikotnik_12.png. The ID is
            // built from the name, e.g. "Level_2" gives "Level_2_ID".
            if (levelIndex > 12)
                levelIndex = 12;
            ID = levelName + "_ID";
            GetLevelImage(levelIndex);
            Name = levelName;
            IsEnabled = false;
        }
        public void ChangeLevelImage(int i)
        {
            string imagePath = string.Format("RenveRexNAV;component/Assets/views/Metro/ModuleView/Level/Trikotnik_{0}.png", i);
            this.CreateImage(imagePath);
        }
        public void GetLevelImage(int index)
        {
            string imagePath = string.Format("RenveRexNAV;component/Assets/views/Metro/ModuleView/Level/Trikotnik_{0}.png",index);
            CreateImage(imagePath);
        }

        public int LevelIndex { get; set; }
        public BI4DimensionAttribute DimensionAttribute
        {
            get
            {
                return _dimensionAttribute;
            }
            set
            {
                _dimensionAttribute = value;
                // Assigning an attribute overwrites Name with the attribute's Name, and clearing
                // the attribute empties Name.
                if (value == null)
                {
                    Name = string.Empty;
                }
                else
                {
                    Name = _dimensionAttribute.Name;
                }
                OnPropertyChanged(nameof(DimensionAttribute));
            }
        }

        public override string Translation
        {
            get
            {
                // A non-blank translation of the level's own is used first. Otherwise the
                // attribute's translation is used, and with no attribute the base rule applies:
                // translation, then Name.
                return DimensionAttribute != null && string.IsNullOrWhiteSpace(translation) ? DimensionAttribute.Translation : base.Translation;
            }
            set
            {
                base.Translation = value;
            }
        }
        public string AttributeRelationShip { get; set; }
    }
}
