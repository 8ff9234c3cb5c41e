using System.Collections.Generic;
using System.IO;

namespace RenveRex.Localization
{
    /// <summary>
    /// Finds language resources by language, mirroring the provider contract.
    /// </summary>
    public interface ILocalizationResourceLocator
    {
        /// We want to list all the languages we have avaiable
        List<int> ListLocalizationLanguages();
        /// We want to locate 1 resource only
        Stream LocateLocalizationResource(string arg_language);
        /// We want to locate all of the resources we can have [all languages]
        Stream[] LocateLocalizationResources();
    }
}
