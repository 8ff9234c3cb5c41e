/*
 * Loads an assembly by partial name through reflection and returns either a created instance of a
 * named type or the Type itself. All three public methods follow one pattern: resolve the
 * assembly, look up the type by its full name, and turn any failure into an AssemblyLoadException
 * carrying the original exception, dllName and a label naming the method. LoadStaticAssembly and
 * LoadType run the same steps and differ only in that label.
 */
using System;
using System.Reflection;
using System.IO;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Utility
{
    public static class AssemblyLoader
    {

        /// <summary>
        /// Returns null when createInstance is false, even though the assembly was still loaded.
        /// Otherwise it builds the named type with the parameterless constructor when
        /// constructorParams is null, or with the matching overload; for example, new object[] {
        /// "x", 3 } selects a constructor taking a string and an int.
        /// </summary>
        public static object LoadAssembly(string dllName, string dllNamespace, bool createInstance, Object[] constructorParams= null)
        {
            object returnObject = null;
            try
            {
                Assembly ass = Assembly.LoadWithPartialName(dllName);
                if (createInstance)
                {
                    // dllNamespace has to be the full type name, namespace plus class, because
                    // Assembly.GetType looks the type up by full name.
                    Type type = ass.GetType(dllNamespace);
                    if (constructorParams == null)
                        returnObject = Activator.CreateInstance(type);
                    else
                        returnObject = Activator.CreateInstance(type, constructorParams);
                }
            }
            catch (BadImageFormatException bife)
            {
                throw new AssemblyLoadException("", bife.Message4BI(), bife, dllName, "AssemnlyLoader.LoadAssembly");
            }
            catch (FileLoadException fle)
            {
                throw new AssemblyLoadException("", fle.Message4BI(), fle, dllName, "AssemnlyLoader.LoadAssembly");
            }
            catch (FileNotFoundException fnfe)
            {
                throw new AssemblyLoadException("", fnfe.Message4BI(), fnfe, dllName, "AssemnlyLoader.LoadAssembly");
            }
            catch (TypeLoadException tle)
            {
                throw new AssemblyLoadException("", tle.Messasge4BI(), tle, dllName, "AssemnlyLoader.LoadAssembly");
            }
            catch (MissingMethodException mme)
            {
                // MissingMethodException is what Activator throws when no constructor matches
                // constructorParams. It derives from MemberAccessException, so this handler must
                // stay above that one to be reachable.
                throw new AssemblyLoadException("", mme.Message4BI(), mme, dllName, "AssemnlyLoader.LoadAssembly");
            }
            catch (MemberAccessException maee)
            {
                throw new AssemblyLoadException("", maee.Message4BI(), maee, dllName, "AssemnlyLoader.LoadAssembly");
            }
            catch (Exception e)
            {
                // Any other failure, such as an exception thrown inside the constructor, gets a
                // message built from dllName and the inner message, e.g. "Assembly error: Foo"
                // followed by a newline and the original text.
                throw new AssemblyLoadException("", "Assembly error: " + dllName + "\n" + e.Message, e, dllName, "AssemnlyLoader.LoadAssembly");
            }
            return returnObject;
        }

        public static Type LoadStaticAssembly(string dllName, string dllNamespace)
        {
            System.Type type = null;
            try
            {
                // When either name is null or empty, nothing is loaded and the method returns null
                // without throwing.
                if (!String.IsNullOrEmpty(dllName) & !String.IsNullOrEmpty(dllNamespace))
                {
                    Assembly ass = Assembly.LoadWithPartialName(dllName);
                    // Assembly.GetType returns null instead of throwing when no type has that full
                    // name, so callers must check the result.
                    type = ass.GetType(dllNamespace);
                 }
            }
            catch (BadImageFormatException bife)
            {
                throw new AssemblyLoadException("", bife.Message4BI(), bife, dllName, "AssemblyLoader.LoadStaticAssembly");
            }
            catch (FileLoadException fle)
            {
                throw new AssemblyLoadException("", fle.Message4BI(), fle, dllName, "AssemblyLoader.LoadStaticAssembly");
            }
            catch (FileNotFoundException fnfe)
            {
                throw new AssemblyLoadException("", fnfe.Message4BI(), fnfe, dllName, "AssemblyLoader.LoadStaticAssembly");
            }
            catch (Exception ex)
            {
                throw new AssemblyLoadException("", "Assembly error: " + dllName + "\n" + ex.Message, ex, dllName, "AssemblyLoader.LoadStaticAssembly");
            }
            return type;
        }
        public static Type LoadType(string dllName, string dllNamespace)
        {
            System.Type type = null;
            try
            {
                if (!String.IsNullOrEmpty(dllName) & !String.IsNullOrEmpty(dllNamespace))
                {
                    Assembly ass = Assembly.LoadWithPartialName(dllName);
                    // Same lookup as LoadStaticAssembly; a type name that isn't found yields null
                    // here too.
                    type = ass.GetType(dllNamespace);
                }
            }
            catch (BadImageFormatException bife)
            {
                throw new AssemblyLoadException("", bife.Message4BI(), bife, dllName, "AssemblyLoader.LoadType");
            }
            catch (FileLoadException fle)
            {
                throw new AssemblyLoadException("", fle.Message4BI(), fle, dllName, "AssemblyLoader.LoadType");
            }
            catch (FileNotFoundException fnfe)
            {
                throw new AssemblyLoadException("", fnfe.Message4BI(), fnfe, dllName, "AssemblyLoader.LoadType");
            }
            catch (Exception ex)
            {
                throw new AssemblyLoadException("", "Assembly error: " + dllName + "\n" + ex.Message, ex, dllName, "AssemblyLoader.LoadType");
            }
            return type;
        }

    }
}
