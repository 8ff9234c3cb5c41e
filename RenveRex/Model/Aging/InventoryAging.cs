/*
 * Holds the schedule settings for an inventory aging process: an on/off flag, a start date, a
 * frequency mode with its interval, seven weekday flags and a day of month. The constructor fills
 * in defaults, and three helper methods turn the flag, the weekday array and the mode into int or
 * string forms.
 */
using System;

namespace RenveRex.Model.Aging

{
    public class InventoryAging
    {
        public bool InventoryAgingProcessEnabled { get; set; }
        /// <summary>
        /// Set to today's date with the time at midnight, taken when the object is created.
        /// </summary>
        private DateTime _startDate= System.DateTime.Now.Date;
        public DateTime StartDate
        {
            get { return _startDate; }
            set { _startDate = value; }
        }
        public Enums.FrequencyEnum InventoryAgingMode { get; set; }
        public int InventoryAgingFrequency { get; set; }
        public bool[] InventoryAgingWeekly { get; set; }
        public int InventoryAgingMonthly { get; set; }


        public InventoryAging()
        {
            InventoryAgingProcessEnabled = true;
            InventoryAgingMode = Enums.FrequencyEnum.Weekly;
            InventoryAgingFrequency = 1;

            InventoryAgingWeekly = new bool[7];
            // By default only the seventh flag is set, so InventoryAgingWeeklyString returns "7".
            InventoryAgingWeekly[6] = true;
            InventoryAgingMonthly = 1;
        }

        public int InventoryAgingProcessEnabledInt()
        {
            // Returns 1 for true and 0 for false.
            return Convert.ToInt32(InventoryAgingProcessEnabled);
        }
        /// <summary>
        /// Joins the 1-based positions of the set flags with commas, for example
        /// {true,false,true,false,false,false,false} gives "1,3". It returns an empty string when
        /// no flag is set, and throws NullReferenceException if the array was set to null.
        /// </summary>
        public string InventoryAgingWeeklyString()
        {
            string sInventoryAgingWeekly = string.Empty;
            for (int i = 0; i < InventoryAgingWeekly.Length; i++)
            {
                if (InventoryAgingWeekly[i])
                {
                    if (sInventoryAgingWeekly == string.Empty)
                        sInventoryAgingWeekly += (i + 1).ToString();
                    else
                        sInventoryAgingWeekly += "," + (i + 1).ToString();
                }
            }
            return sInventoryAgingWeekly;
        }
        public int InventoryAgingModeInt()
        {
            return (int)InventoryAgingMode;
        }
    }
}
