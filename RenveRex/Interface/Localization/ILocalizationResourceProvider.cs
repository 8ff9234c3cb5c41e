using System.Collections.Generic;
using System.IO;

namespace RenveRex.Interface.Localization
{
    /// <summary>
    /// Supplies language resource streams, either all of them at once or one per language.
    /// </summary>
    public interface ILocalizationResourceProvider
    {
        /// We want to allow one manager to read MORE THAN 1 LANGUAGE FILE
        Stream[] LocateLocalizationResources();

        /// We want to give possibility to read from 1 file only [the one given to us as parameter]
        Stream LocateLocalizationResource(string arg_language);

        /// We need to list all the languages we have
        List<int> ListLocalizationLanguages();
    }
}
