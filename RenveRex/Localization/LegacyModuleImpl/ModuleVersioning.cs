using RenveRex.Model.General.Interface;
using RenveRex.Model.Modules;
using RenveRex.Model.Modules.Base;
using RenveRex.Module.Classes.Base;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Localization.LegacyModuleImpl
{   

    /// <summary>
    /// Chooses one element of a translation document by narrowing on the product version, then the
    /// data source version, then the SQL version. Each element can carry any of these versions, or
    /// an empty string for "any".
    /// </summary>
    public class ModuleVersioning
    {
        ObjectsXml doc = null;
        IEnumerable<ObjectXml> allElements = null;
        IDataVersion versions = null;

        public ModuleVersioning(ObjectsXml deploymentDocument, IDataVersion dataversion)
        {
            doc = deploymentDocument;
            versions = dataversion;
        }

        /// <summary>
        /// Gets the selected data element from deployment document by the provided versions.
        /// </summary>
        /// <returns></returns>
        public ObjectXml GetModuleDataByVersion()
        {
            // With no versions to match there is no selection at all, not even the universal
            // element.
            if (versions == null) return null;
            allElements = doc.Objects;
            //0 Which Module Data to use
            IEnumerable<ObjectXml> selelectedDataElements = null;
            
            // The order matters. Each step narrows the set the previous step left, or starts again
            // from all elements when that set is empty.
            GetDataByRenveRexVersion(ref selelectedDataElements);
            GetDataByDataSourceVersion(ref selelectedDataElements);
            GetDataBySqlEditionVersion(ref selelectedDataElements);
            GetDataByDataSqlVersion(ref selelectedDataElements);
            
            // Falls back to the single element with no version attributes. It returns null if
            // there are zero such elements or more than one.
            if (selelectedDataElements == null || selelectedDataElements.Count() == 0) return GetUniversalData();

            // This call does no sorting, so Last() returns the final match in document order, not
            // the highest version.
            SortByVersions(selelectedDataElements);

            //1* get requested
            //2* if requested missing
            //3* get smaller than requested
            //4* ignore greater than requested


            return selelectedDataElements.Last();
        }


        #region helpers
        private void GetDataByRenveRexVersion(ref IEnumerable<ObjectXml> elements)
        {
            // Version.Parse throws on any non-empty value that is not a valid version string. Such
            // an exception propagates out of the document loader.
            IEnumerable<ObjectXml> _elements = allElements.Where(e => e.RenveRexVersion != "");
            //we skip it becouse there are no elements with any ranking
            if (_elements.Count() == 0) return;
            //try to find data specific for actual BI4Dynamic version
            if (_elements.Where(e => Version.Parse(e.RenveRexVersion) == Version.Parse(versions.RenveRexVersion)).Count() > 0)
            {
                // An exact match wins. Otherwise every lower version is kept. For example, with a
                // request of 3.1 and elements 2.5, 3.0, 3.5 and 4.0, the set becomes 2.5 and 3.0.
                // If no element is lower, the set is left unchanged.
                elements = _elements.Where(e => Version.Parse(e.RenveRexVersion) == Version.Parse(versions.RenveRexVersion));
            }
            // if not find the nearest smaller (Requested 3.1, Have 2.5  smaller 3.0 3.5); ignoring 4.0
            else if (_elements.Where(e => (Version.Parse(e.RenveRexVersion) < Version.Parse(versions.RenveRexVersion))).Count() > 0)
            {
                elements = _elements.Where(e => (Version.Parse(e.RenveRexVersion) < Version.Parse(versions.RenveRexVersion)));
            }
        }

        private void GetDataByDataSourceVersion(ref IEnumerable<ObjectXml> elements)
        {
            // "*" means any data source, so this step is skipped.
            if (versions.DataSourceVersion == "*") return;
            IEnumerable<ObjectXml> _elements = null;
            if (elements == null || elements.Count() == 0)
            {
                _elements = allElements.Where(e => e.LanvoTorSourceVersion != "");
            }
            else
            {
                _elements = elements.Where(e => e.LanvoTorSourceVersion != "");
            }
            //we skip it becouse there are no elements with any ranking
            if (_elements == null || _elements.Count() == 0) return;
            // If the requested version does not parse, ds_version stays null. Then no element
            // compares equal to it and none compares lower, so the set is left unchanged.
            Version ds_version = null;
            Version.TryParse(versions.DataSourceVersion, out ds_version);

            //try to find data specific for actual data source version
            if (_elements.Where(e => Version.Parse(e.LanvoTorSourceVersion) == ds_version).Count() > 0)
            {
                elements = _elements.Where(e => Version.Parse(e.LanvoTorSourceVersion) == ds_version);
            }
            // if not find the nearest smaller (Requested 3.1, Have 2.5  smaller 3.0 3.5); ignoring 4.0
            else if (_elements.Where(e => Version.Parse(e.LanvoTorSourceVersion) < ds_version).Count() > 0)
            {
                elements = _elements.Where(e => Version.Parse(e.LanvoTorSourceVersion) < ds_version);
            }
        }

        private void GetDataBySqlEditionVersion(ref IEnumerable<ObjectXml> elements)
        {
        }

        private void GetDataByDataSqlVersion(ref IEnumerable<ObjectXml> elements)
        {
            // Unlike the other steps, this one starts again from all elements when the earlier
            // steps left nothing, and an unparseable requested SQL version throws.
            IEnumerable<ObjectXml> _elements = null;
            if (elements == null || elements.Count() == 0)
                _elements = allElements.Where(e => e.SqlVersion != "");
            else
                _elements = elements.Where(e => e.SqlVersion != "");

            //we skip it becouse there are no elements with any ranking
            if (_elements == null || _elements.Count() == 0) return;
            //try to find data specific for actual SQL version
            if (_elements.Where(e => Version.Parse(e.SqlVersion) == Version.Parse(versions.SqlVersion)).Count() > 0)
            {
                elements = _elements.Where(e => Version.Parse(e.SqlVersion) == Version.Parse(versions.SqlVersion));
            }
            // if not find the nearest smaller (Requested 3.1, Have 2.5  smaller 3.0 3.5); ignoring 4.0
            else if (_elements.Where(e => Version.Parse(e.SqlVersion) < Version.Parse(versions.SqlVersion)).Count() > 0)
            {
                elements = _elements.Where(e => Version.Parse(e.SqlVersion) < Version.Parse(versions.SqlVersion));
            }
        }

        private ObjectXml GetUniversalData()
        {
            //no versions defined at all
            IEnumerable<ObjectXml> elements = allElements.Where(e => e.RenveRexVersion == "" && e.LanvoTorSourceVersion == "" && e.SqlType == "" && e.SqlVersion == "");
            // The universal element is accepted only when it is unique.
            if (elements != null && elements.Count() == 1) return elements.First();
            return null;
        }

        private void SortByVersions(IEnumerable<ObjectXml> elements)
        {
            if(elements.Count() == 1)  return;
        }

        #endregion helpers
    }
}
