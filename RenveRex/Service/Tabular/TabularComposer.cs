/*
 * Builds the list of tabular model objects to process, made of whole tables or single partitions.
 * For fact tables whose partition settings are active and ask for a positive number of recent
 * partitions, it queues every partition in the NoData state and the partitions named with the
 * yyyyMM prefix of the current and earlier months; other tables are queued whole. The first
 * overload reads these settings from the injected wizard data sources, matched by app area and
 * table name. The second takes them directly and also needs a date column name.
 */
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Data.Module;
using RenveRex.Data.Wizard;
using RenveRex.RoboticTests;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Service.Tabular
{
    public class TabularComposer
    {
        IWizardDataSources _wizardDataSources;

        public TabularComposer(IWizardDataSources wizardDataSources)
        {
            _wizardDataSources = wizardDataSources;
        }
        public List<NamedMetadataObject> CollectObjectsToProcess(Microsoft.AnalysisServices.Tabular.Model model)
        {
            List<NamedMetadataObject> objects = new List<NamedMetadataObject>();
            // Loads the partition settings first (unless the wizard sources hold them) so the
            // per-fact choices below reflect the current configuration.
            _wizardDataSources.ReloadPartitions();

            // Each table adds either itself or some of its partitions, never both.
            foreach (var table in model.Tables)
            {
                bool tableProcessed = false;
                CustObjType objecttype = TabularUtils.GetCustType(table);
                switch (objecttype)
                {
                    case CustObjType.BI4Fact:
                        // A fact table with no app area cannot be matched to partition settings,
                        // so it is processed whole.
                        var cubeId = TabularUtils.GetFactAppArea(table);
                        if (!String.IsNullOrEmpty(cubeId))
                        {
                            var cube = _wizardDataSources.DataSource.TabularCubePartitions.FirstOrDefault(x => x.AppArea == cubeId);
                            var tableData = cube?.FactPartitions.FirstOrDefault(x => x.Name == table.Name);
                            // Missing settings, inactive settings or a zero count all fall back to
                            // processing the whole table.
                            if (tableData != null && tableData.IsActive && tableData.ProcessLastPartitionsNo > 0)
                            {
                                // Partitions without data are queued first, whatever their month.
                                foreach (var obj in table.Partitions.Where(x => x.State == ObjectState.NoData))
                                {
                                    objects.Add(obj);
                                }

                                int partitions = table.Partitions.Count;
                                string partitionStartDate = DateTime.Now.ToString("yyyyMM");
                                // Look for last partition 
                                for (int i = 1; i <= tableData.ProcessLastPartitionsNo; ++i)
                                {
                                    // This stops the month walk once i exceeds the partition
                                    // count; with a count of 3 and 2 partitions, i = 3 breaks, so
                                    // only the current and previous month are checked.
                                    if (partitions - i < 0) break;
                                    // Only the first partition whose name starts with the month
                                    // prefix is taken for each month.
                                    var part = table.Partitions.FirstOrDefault(x => x.Name.StartsWith(partitionStartDate));
                                    if (part != null)
                                    {
                                        // Skips a partition already queued as NoData, so each
                                        // partition appears at most once.
                                        if (!objects.Contains(part))
                                            objects.Add(part);
                                    }
                                    // The prefix for the next pass steps back i months from the
                                    // current date.
                                    partitionStartDate = DateTime.Now.AddMonths(-i).ToString("yyyyMM");

                                }
                            }
                            else
                                tableProcessed = true;
                        }
                        else
                            tableProcessed = true;
                        break;
                    default:
                        tableProcessed = true;
                        break;
                }

                // Tables that are not handled partition by partition are sent for full processing.
                if (tableProcessed)
                    objects.Add(table);

            }

            return objects;
        }


        public List<NamedMetadataObject> CollectObjectsToProcess(Microsoft.AnalysisServices.Tabular.Model model, IEnumerable<TabularFactTablePartition> factPartitions)
        {
            List<NamedMetadataObject> objects = new List<NamedMetadataObject>();

            // Only tables named in the supplied settings are considered; other model tables are
            // left out entirely.
            foreach (var part in factPartitions)
            {
                // Settings whose name matches no table in the model are skipped.
                var table = model.Tables.FirstOrDefault(x => x.Name == part.Name);

                if (table != null)
                {
                    // Unlike the first overload, partition-level processing here also needs a date
                    // column name.
                    if (part.IsActive && !string.IsNullOrEmpty(part.DateColumnName) && part.ProcessLastPartitionsNo > 0)
                    {
                        foreach (var obj in table.Partitions.Where(x => x.State == ObjectState.NoData))
                        {
                            objects.Add(obj);
                        }

                        int partitions = table.Partitions.Count;
                        string partitionStartDate = DateTime.Now.ToString("yyyyMM");
                        // Look for last partition 
                        for (int i = 1; i <= part.ProcessLastPartitionsNo; ++i)
                        {
                            // This caps the months checked at the table's partition count, as in
                            // the first overload.
                            if (partitions - i < 0) break;
                            var partition = table.Partitions.FirstOrDefault(x => x.Name.StartsWith(partitionStartDate));
                            if (partition != null)
                            {
                                if (!objects.Contains(partition))
                                    objects.Add(partition);
                            }
                            partitionStartDate = DateTime.Now.AddMonths(-i).ToString("yyyyMM");

                        }
                    }
                    else
                        objects.Add(table);

                }


            }

            return objects;
        }
    }

}
