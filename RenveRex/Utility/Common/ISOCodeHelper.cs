namespace RenveRex.Utility.Common
{
    public class ISOCodeHelper
	{
       /// <summary>
       /// Exact match after ToUpper, so the comparison ignores case. For example, "en-us" gives
       /// 1033, but "de-DE" and "zh-CN" are not listed and give 0. Unknown codes give 0, and a null
       /// code throws NullReferenceException. ToUpper uses the current culture.
       /// </summary>
       public static int GetLCIDForISOCode(string _ISOCOde)
       {

           if (_ISOCOde.ToUpper() == "AR") { return 1025; } // Arabic - Saudi Arabia
           else if (_ISOCOde.ToUpper() == "CS") { return 1029; } // Czech
           else if (_ISOCOde.ToUpper() == "DA") { return 1030; } // Danish
           else if (_ISOCOde.ToUpper() == "DE-AT") { return 3079; } // German - Austria
           else if (_ISOCOde.ToUpper() == "DE-CH") { return 2055; } // German - Switzerland
           else if (_ISOCOde.ToUpper() == "DE") { return 1031; } // German - Germany
           else if (_ISOCOde.ToUpper() == "EN-AU") { return 3081; } // English - Australia
           else if (_ISOCOde.ToUpper() == "EN-CA") { return 4105; } // English - Canada
           else if (_ISOCOde.ToUpper() == "EN-GB") { return 2057; } // English - United Kingdom
           else if (_ISOCOde.ToUpper() == "EN-IE") { return 6153; } // English - Republic of Ireland
           else if (_ISOCOde.ToUpper() == "EN-IN") { return 16393; } // English - India
           else if (_ISOCOde.ToUpper() == "EN-MY") { return 17417; } // English - Malaysia
           else if (_ISOCOde.ToUpper() == "EN-NZ") { return 5129; } // English - New Zealand
           else if (_ISOCOde.ToUpper() == "EN-SG") { return 18441; } // English - Singapore
           else if (_ISOCOde.ToUpper() == "EN-US") { return 1033; } // English - United States
           else if (_ISOCOde.ToUpper() == "EN-ZA") { return 7177; } // English - South Africa
           else if (_ISOCOde.ToUpper() == "ES-MX") { return 2058; } // Spanish - Mexico
           else if (_ISOCOde.ToUpper() == "ES") { return 3082; } // Spanish - Spain (Traditional Sort)
           else if (_ISOCOde.ToUpper() == "FI") { return 1035; } // Finnish
           else if (_ISOCOde.ToUpper() == "FR-BE") { return 2060; } // French - Belgium
           else if (_ISOCOde.ToUpper() == "FR-CA") { return 3084; } // French - Canada
           else if (_ISOCOde.ToUpper() == "FR-CH") { return 4108; } // French - Switzerland
           else if (_ISOCOde.ToUpper() == "FR") { return 1036; } // French - France
           else if (_ISOCOde.ToUpper() == "HU") { return 1038; } // Hungarian
           else if (_ISOCOde.ToUpper() == "IS") { return 1039; } // Icelandic
           else if (_ISOCOde.ToUpper() == "IT-CH") { return 2064; } // Italian - Switzerland
           else if (_ISOCOde.ToUpper() == "IT") { return 1040; } // Italian - Italy
           else if (_ISOCOde.ToUpper() == "JA") { return 1041; } // Japanese
           else if (_ISOCOde.ToUpper() == "LT") { return 1063; } // Lithuanian
           else if (_ISOCOde.ToUpper() == "LV") { return 1062; } // Latvian
           else if (_ISOCOde.ToUpper() == "NB-NO") { return 1044; } // Norwegian (Bokmål)
           else if (_ISOCOde.ToUpper() == "NL-BE") { return 2067; } // Dutch - Belgium
           else if (_ISOCOde.ToUpper() == "NL") { return 1043; } // Dutch - The Netherlands
           else if (_ISOCOde.ToUpper() == "PL") { return 1045; } // Polish
           else if (_ISOCOde.ToUpper() == "PT-BR") { return 1046; } // Portuguese - Brazil
           else if (_ISOCOde.ToUpper() == "RU") { return 1049; } // Russian
           else if (_ISOCOde.ToUpper() == "SV") { return 1053; } // Swedish
           else if (_ISOCOde.ToUpper() == "TH") { return 1054; } // Thai
           else if (_ISOCOde.ToUpper() == "ZH-HANS") { return 2052; } // Chinese - People's Republic of China
           else return 0;
        }
	}
}
