/*
 * Blob dataset model: a folder, a file name, a Data Factory TextFormat and a list of data
 * elements, added to the dataset name and linked service name.
 */
using Microsoft.Azure.Management.DataFactory.Models;
using System.Collections.Generic;

namespace RenveRex.ADF.Model.Models.DataSets
{
    public class BI4BlobDataSet : DataSetBase
    {
        public string FolderName { get; set; }
        public string FileName { get; set; }
        public TextFormat FileTextFormat { get; set; }
        public List<DatasetDataElement> DataSetElements { get; set; }


        /// <summary>
        /// Starts DataSetElements as an empty list.
        /// </summary>
        public BI4BlobDataSet(string Name, string FolderName, string FileName, 
            TextFormat FileTextFormat, string LinkedServiceName) : base(Name, LinkedServiceName)
        {
            DataSetElements = new List<DatasetDataElement>();
            this.FileTextFormat = FileTextFormat;
            this.FolderName = FolderName;
            this.FileName = FileName;
            
        }

        /// <summary>
        /// Runs the shorter constructor first, then replaces the empty list with the given one,
        /// which may be null.
        /// </summary>
        public BI4BlobDataSet(string Name, string FolderName, string FileName,
            TextFormat FileTextFormat, string LinkedServiceName, List<DatasetDataElement> DataSetElements) 
            : this(Name, FolderName, FileName, FileTextFormat, LinkedServiceName)
        {
            this.DataSetElements = DataSetElements;

        }
    }
}
