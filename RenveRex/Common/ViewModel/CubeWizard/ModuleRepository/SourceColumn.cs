/*
 * Describes one column of a SourceTable; every member but ID is marked JsonIgnore, so Json.NET
 * writes only the ID, and a loaded column has its other properties at defaults and its
 * dictionaries empty.
 */
using RenveRex.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class SourceColumn
    {

        public int ID { get; set; }
        [JsonIgnore]
        public string Name { get; set; }
        [JsonIgnore]
        public string Type { get; set; }
        [JsonIgnore]
        public string Length { get; set; }
        [JsonIgnore]
        public SourceTable Parent { get; set; }
        [JsonIgnore]
        public MergedColumn MergedColumn { get; set; }
        [JsonIgnore]
        public bool HasValue { get; set; }
        [JsonIgnore]
        public bool IsDescription { get; set; }

        [JsonIgnore]
        public bool IsPrimary { get; set; }
        [JsonIgnore]
        public Dictionary<int,string> OptionValues = new Dictionary<int,string>();
        [JsonIgnore]
        public Dictionary<int, string> Translations = new Dictionary<int, string>();
    }
}
