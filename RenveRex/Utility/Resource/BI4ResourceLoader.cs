/*
 * Finds RenveRex.Module.dll in the folder of the assembly that defines the given type and returns
 * one of its embedded resources as UTF-8 text, or an empty string when no resource has that name.
 */
using System;
using System.IO;
using System.ComponentModel.Composition;
using System.Reflection;

namespace RenveRex.Utility.Resource
{
    [Export("BI4ResourceLoader", typeof(IBI4ResourceLoader))]
    public class BI4ResourceLoader : IBI4ResourceLoader
    {
        public string LoadXmlStringResource(string deploymentFile, Type type, string moduleNamespace)
        {
            // CodeBase is a file URI, and LocalPath turns it into a file system path so FileInfo
            // can resolve its folder.
            Uri codeBaseUri = new Uri(type.Assembly.CodeBase);
            FileInfo fileInfo = new FileInfo(codeBaseUri.LocalPath);

            var fileDirectory = fileInfo.Directory.FullName;
            var path = fileDirectory + System.IO.Path.DirectorySeparatorChar + "RenveRex.Module.dll";

            // The resource name is plain concatenation with no separator added: "RenveRex.Module."
            // plus "Deploy.xml" gives "RenveRex.Module.Deploy.xml", so the namespace argument must
            // end with a dot.
            return ResourceLoader.GetStringResource(moduleNamespace + deploymentFile, Assembly.LoadFrom(path));
        }
    }
}
