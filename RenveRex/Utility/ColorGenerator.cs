/*
 * Hands out display colors, preferring a fixed palette in colDict whose keys are color strings and
 * whose values mark an entry as taken. NextColor picks a random free palette entry, marks it taken
 * and parses it into a Color. Once no entry is free, it falls back to a random light color that is
 * not recorded anywhere. ResetColor and ResetColors free entries again, and all of this state is
 * static and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;

namespace RenveRex.Utility
{
    public static class ColorGenerator
    {
        #region Methods - public
        public static void ResetColors()
        {
            List<string> venuesList = colDict.Keys.ToList();
            foreach (string venueKey in venuesList) colDict[venueKey] = false;
        }
        public static void ResetColor(Color color)
        {
            // Matching uses Color.ToString, which gives the "#AARRGGBB" form the keys use, so only
            // colors produced from palette entries are found here; any other color is ignored.
            if (colDict.Keys.Contains(color.ToString())) colDict[color.ToString()] = false;
        }
        public static Color NextColor()
        {
            // Snapshot of the free entries; the random index is drawn over this copy and then
            // mapped back to its key so the entry in colDict can be marked taken.
            Dictionary<string, bool> avaiableVenues = colDict
                                                      .Where(kvp => !kvp.Value)
                                                      .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
            //if there are any avaiblable venues
            if (avaiableVenues.Values.Count > 0)
            {
                int index = random.Next(0, avaiableVenues.Values.Count - 1);
                string venueKey = avaiableVenues.Keys.ToList()[index];
                colDict[venueKey] = true;
                return (Color)ColorConverter.ConvertFromString(venueKey);
            }
            else return NextAvailableColor();
        }
        #endregion
        #region Methods - private
        private static Color NextAvailableColor()
        {
            byte[] randomRGBs = new Byte[3];
            // random.Next(128) yields 0 to 127, so each channel lands in 127 to 254 and fallback
            // colors stay light; for example 0 gives 127 and 127 gives 254.
            randomRGBs[0] = (byte)(random.Next(128) + 127);
            randomRGBs[1] = (byte)(random.Next(128) + 127);
            randomRGBs[2] = (byte)(random.Next(128) + 127);
            return new Color()
            {
                A = 255,
                R = randomRGBs[0],
                G = randomRGBs[1],
                B = randomRGBs[2]
            };
        }
        #endregion
        #region Fields
        //https://color.adobe.com/create/image
        //COLOR THEME YELLOW TEAL
        private static Dictionary<string, bool> colDict = new Dictionary<string, bool>() {{ "#FF98BF3C", false },
																						  { "#FFE46C0B", false },
																						  { "#FFBD203D", false }, 
																						  { "#FF26A0DA", false },
																						  { "#FF714A28", false },
																						  { "#FF383042", false },
																						  { "#FF5261AC", false },
																						  { "#FFFC00FF", false },
																						  { "#FF1800FF", false },																						  																			
																						  { "#FFDAB226", false },																						  
																						  { "#FFA8EA0C", false },
																						  { "#FFDA4992", false } };
        private static Random random = new Random();
        #endregion
    }
}
