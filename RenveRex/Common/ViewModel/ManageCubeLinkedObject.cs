/*
 * Reads every .txt file under a setup folder of the given root into a list of records, each
 * holding the file's name and its lines. It can then remove the .cube and .partitions files of the
 * same names from a second folder under that root. The constructor does the loading, so the list
 * is filled before DeleteCubeWizardsFiles uses it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RenveRex.Common.ViewModel
{
    public class ManageCubeLinkedObject
    {

        public List<CubeLinkObject> CubeLinkObject { get; set; }

        public ManageCubeLinkedObject(string path)
        {
            getLinkCubeFiles(path);
        }

        private void getLinkCubeFiles(string path)
        {
            var wizardBasePath = Path.Combine(path, "0 Setup\\Virtual Cubes\\");
            // Creating a missing folder makes enumeration return no files instead of throwing.
            if (!Directory.Exists(wizardBasePath))
            {
                Directory.CreateDirectory(wizardBasePath);
            }
            // AllDirectories also searches subfolders, so a name can keep a subfolder prefix.
            var files = Directory.EnumerateFiles(wizardBasePath, "*.txt", SearchOption.AllDirectories).ToList();
            CubeLinkObject = new List<CubeLinkObject>();

            try
            {
                foreach (var file in files)
                {
                    // Example: root\0 Setup\Virtual Cubes\Sales.txt gives "Sales".
                    var fileName = file.Replace(wizardBasePath, "").Replace(".txt", "");
                    string texto = string.Empty;
                    using (StreamReader arq = new StreamReader(file))
                    {
                        texto = arq.ReadToEnd();
                        string tReplace = "\n";
                        // Splitting on "\n" and then removing "\r" handles both LF and CRLF text,
                        // so "A\r\nB\r\n" gives the IDs "A", "B" and a final empty "".
                        string[] tempArray = texto.Split(tReplace.ToArray());

                        var tempObj = new CubeLinkObject();
                        tempObj.CubeLinkObjectfileName = fileName.Replace("\r", "");

                        foreach (var id in tempArray)
                        {
                            tempObj.CubeLinkObjectID.Add(id.Replace("\r", ""));
                        }

                        this.CubeLinkObject.Add(tempObj);
                    }
                }
            }
            catch (Exception e)
            {
                // Callers receive a plain Exception that carries only the original message.
                throw new Exception(e.Message);
            }
        }

        public void DeleteCubeWizardsFiles(string path)
        {
            // The trailing separator lets file names be appended by plain concatenation below.
            var wizardBasePath = Path.Combine(path, "5 Cubes (SSAS)\\");
            var wizardSettingsBasePath = Path.Combine(path, "0 Setup\\Virtual Cubes\\");

            try
            {
                DirectoryInfo dir = new DirectoryInfo(wizardSettingsBasePath);
                FileInfo[] files = dir.GetFiles("*.txt"); //Getting Text files
                // Distinct deletes each name once, and the Exists checks let missing files pass
                // without error.
                foreach (var fileName in CubeLinkObject.Select(i => i.CubeLinkObjectfileName).Distinct())
                {
                    if (File.Exists(wizardBasePath + fileName + ".cube"))
                    { File.Delete(wizardBasePath + fileName + ".cube"); }
                    if (File.Exists(wizardBasePath + fileName + ".partitions"))
                    { File.Delete(wizardBasePath + fileName + ".partitions"); }
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }
    }
}
