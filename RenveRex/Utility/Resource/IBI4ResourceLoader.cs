/*
 * Loads an XML string resource from a deployment file name, a type and a module namespace.
 */
using System;

namespace RenveRex.Utility.Resource
{
    public interface IBI4ResourceLoader
    {
        string LoadXmlStringResource(string deploymentFile, Type type, string moduleNamespace);
    }
}
