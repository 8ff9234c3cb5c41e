/*
 * Time service that requests a fixed path from the EarthTools timezone endpoint and uses the text
 * of its isotime XML element as the date.
 */
namespace RenveRex.Utility.Common
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using RenveRex.Utility.HttpUtilities;
    using RenveRex.Utility.Time;

    public class EarthToolsDateTimeService : DateTimeServiceBase
    {
        public EarthToolsDateTimeService() : base("http://www.earthtools.org/timezone/", "46.05/14.5")
        {
        }

        protected override string ParseDateFromResponse(string response)
        {
            string parsedString;

            var xdocRes = XDocument.Parse(response);

            IEnumerable<XElement> times = xdocRes.Descendants("isotime");

            // Exactly one isotime element is required. Zero or several elements give an empty
            // string, which the base GetTime then rejects as unparseable.
            if (times != null && times.Count() == 1)
            {
                parsedString = times.First().Value;
            }
            else
            {
                parsedString = "";
            }
            
            return parsedString;
        }
    }
}
