/*
 * Declares two operations: importing translations from one path to another, and reading a file's
 * custom captions as NavCaption entries.
 */
using RenveRex.Localization.NavisionTranslations;
using System.Collections.Generic;

namespace RenveRex.Interface.Localization
{
    public interface INavisionTranslationManager
    {
        void ImportTranslations(string pathFrom, string pathTo);
        IEnumerable<NavCaption> GetCustomNavTranslations(string filePath);
    }
}
