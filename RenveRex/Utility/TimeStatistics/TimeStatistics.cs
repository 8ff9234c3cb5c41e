/*
 * Records named timings. StartMeasure stamps one begin time shared by all names, and StopMeasure
 * turns the span since then into the named TimeMeasure, creating the entry when allowed. Each stop
 * is therefore measured from the most recent start, whatever name it carries. The getters format
 * Current or Overall into readable strings and can remove the entry afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RenveRex.Utility;
namespace RenveRex.Utility.TimeStatistics
{
    public class TimeStatistics
    {
        Dictionary<string, TimeMeasure> measures = new Dictionary<string, TimeMeasure>();
        DateTime tBegin, tEnd;

        public void StartMeasure()
        {
            tBegin = DateTime.Now;
        }

        public void StopMeasure(string name, bool addNew = true)
        {
            tEnd = DateTime.Now;
            // For example, a begin of 10:00:00.000 and an end of 10:00:01.500 give a span of 1.5
            // s.
            TimeSpan spTime = new TimeSpan(tEnd.Ticks - tBegin.Ticks);

            TimeMeasure tim = GetTimeMeasure(name);
            if ( tim != null)
            {
                tim.Current = spTime;
            }
            else if (addNew ){
                TimeMeasure m = new TimeMeasure() { Current = spTime };

                // The key is stored exactly as passed, but later stops with a name that differs
                // only in case, such as "load" after "Load", find and update this entry.
                measures.Add(name, m);
            }
        }

        public List<string> GetAllCurrentTimeElapsed()
        {
            List<string> statistic = new List<string>();
            foreach (string key in measures.Keys)
            {
                statistic.Add(GetSingleCurrentTimeElapsed(key));
            };
            return statistic;
        }

        public List<string> GetAllOverallTimeElapsed()
        {
            List<string> statistic = new List<string>();
            foreach (string key in measures.Keys)
            {
                statistic.Add(GetSingleOverallTimeElapsed(key));
            };
            return statistic;
        }


        public string GetSingleCurrentTimeElapsed(string name, bool delete = false,string str= "Current elapsed time[{0}]")
        {
            TimeMeasure tim = GetTimeMeasure(name);
          
            string result = string.Empty;

            string s = str;
            
            // The appended part uses indices 2 to 4 (hours, minutes, seconds). Days and
            // milliseconds are passed as 1 and 5 and appear only if the caller's prefix uses them.
            // With the default prefix, 1h 2m 3s prints as "Current elapsed time[x]: 1h 2min 3sec".
            s = s + ": {2}h {3}min {4}sec";

            if (tim != null)
            {
                result = string.Format(s  , name,tim.Current.Days, tim.Current.Hours, tim.Current.Minutes, tim.Current.Seconds, tim.Current.Milliseconds);
            }


            // The deletion runs after formatting and even when no entry matched.
            if (delete) DeleteTimeMeasure(name);

            return result;
        }

        public string GetSingleOverallTimeElapsed(string name, bool delete = false,string str= "Overall elapsed time[{0}]")
        {
            TimeMeasure tim = GetTimeMeasure(name);
         
            string result = string.Empty;

            string s = str;

            s = s + ": {2}h {3}min {4}sec";


            if (tim != null)
            {
                result = string.Format( s , name,tim.Overall.Days, tim.Overall.Hours, tim.Overall.Minutes, tim.Overall.Seconds, tim.Overall.Milliseconds);
            }

            if (delete) DeleteTimeMeasure(name);

            return result;
        }


        private bool DeleteTimeMeasure(string name)
        {
            return measures.Remove(name);
        }

        public void ReinitializeMeasure(string name)
        {
            //za praznu vrednost svi se resetuju
            if (name == "")
            {
                // Entries are kept and only their spans are zeroed, whereas ClearMeasures removes
                // the entries altogether.
                List<string> keys = measures.Keys.ToList();
                foreach (string key in keys)
                {
                    if (measures[key] != null)
                        measures[key].Initialize();
                }

            }
            else
            {
                TimeMeasure tim = GetTimeMeasure(name);

                if (tim != null) tim.Initialize();

            }
        }

        public void ClearMeasures()
        {
            measures.Clear();
        }

        // za razliku od TryGetValue, pretraga se vrsi bez case-sensitivity
        private TimeMeasure GetTimeMeasure(string name)
        {
            TimeMeasure tim;
            // StopMeasure adds a name only when no matching key exists, so at most one key matches
            // here. With no match, SingleOrDefault yields a default pair whose Value is null.
            tim = measures.Where(m => m.Key.ToUpperTrim().Equals(name.ToUpperTrim())).SingleOrDefault().Value;
            if (tim != null)
            {
                return tim;
            }
            else return null;
        }

    }
}
