/*
 * Time service that queries the GeoNames timezone API with fixed lat, lng and username parameters
 * and extracts the text of a single time element.
 */
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.HttpUtilities;
using RenveRex.Utility.Time;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RenveRex.Utility.Common
{
    public class GeonamesDateTimeService : DateTimeServiceBase
    {
        public GeonamesDateTimeService() : base("http://api.geonames.org/timezone?", "lat=46.05&lng=14.5&username=GEONAMES_USERNAME")
        {}

        protected override string ParseDateFromResponse(string response)
        {
            string parsedString;

            var xdocRes = XDocument.Parse(response);

            IEnumerable<XElement> times = xdocRes.Descendants("time");

            // Only a single time element is accepted; otherwise an empty string is returned and
            // the base GetTime throws. Malformed XML throws in XDocument.Parse, and the base wraps
            // that exception.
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
