/*
 * Holds an ordered list of display folders for a measure and joins their names into one
 * semicolon-separated string. Adding and removing keep entries unique through the list's Contains
 * check, and both raise a change notification for DisplayFolderObjects even when the list did not
 * change.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class MeasureDisplayFoldersObject : CustomizationObjectBase
    {
        private List<TabularDisplayFolderObject> _displayFolderObjects;
        public List<TabularDisplayFolderObject> DisplayFolderObjects { get => _displayFolderObjects; }

        [JsonConstructor()]
        public MeasureDisplayFoldersObject() : base()
        {
            _displayFolderObjects = new List<TabularDisplayFolderObject>();
        }

        public void AddDisplayFolder(TabularDisplayFolderObject displayFolder)
        {
            if (!DisplayFolderObjects.Contains(displayFolder)) DisplayFolderObjects.Add(displayFolder);
            OnPropertyChanged("DisplayFolderObjects");
        }

        public void RemoveDisplayFolder(TabularDisplayFolderObject displayFolder)
        {
            if (DisplayFolderObjects.Contains(displayFolder)) DisplayFolderObjects.Remove(displayFolder);
            OnPropertyChanged("DisplayFolderObjects");
        }

        internal void SetDisplayFolders(IEnumerable<TabularDisplayFolderObject> displayFolders)
        {
            // Swaps in a new list built from the input instead of refilling the old one, so a list
            // reference taken earlier from DisplayFolderObjects no longer tracks this object; no
            // change notification is raised.
            _displayFolderObjects = displayFolders.ToList<TabularDisplayFolderObject>();
        }

        public string GenerateDisplayFoldersExpression()
        {
            string temp = string.Empty;
            foreach (TabularDisplayFolderObject displayFolder in DisplayFolderObjects)
                temp += displayFolder.DisplayFolderName + ";";
            // Folders named A and B build "A;B;", which trims to "A;B"; any semicolons at the end
            // of the last name are stripped as well.
            temp = temp.TrimEnd(';');
            // An empty list, or names that trim to nothing, yields null rather than an empty
            // string, so ToString can return null.
            return temp != "" ? temp : null;
        }

        public override string ToString()
        {
            return GenerateDisplayFoldersExpression();
        }
    }
}
