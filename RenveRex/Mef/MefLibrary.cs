using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RenveRex.Mef
{
    /// <summary>
    /// All state is static, so whichever of InitializeParts or InitializeContainer ran last decides
    /// the container that ReComposePart uses.
    /// </summary>
    public static class MefLibrary
    {
        /// <summary>
        /// Initializes the parts.
        /// Parts should have the ImportingConstructor attribute set
        /// </summary>
        /// <param name="o">The object to compose the parts in.</param>
        /// <param name="path">The path to the plugins</param>
        /// <returns>A boolean value whether it succeeded of failed</returns>
        public static bool InitializeParts(object o, string path)
        {
            try
            {
                directoryCatalog = new DirectoryCatalog(path);
                // Assembly.GetEntryAssembly returns null when the process was not started from a
                // managed executable; AssemblyCatalog then throws ArgumentNullException, which is
                // handled below.
                assemblyCatalog = new AssemblyCatalog(Assembly.GetEntryAssembly()); // add searching all types in local "entry" assembly ref
                aggregateCatalog = new AggregateCatalog(directoryCatalog, assemblyCatalog);

                // Passing true makes the container thread-safe, since every caller shares this one
                // static instance.
                container = new CompositionContainer(aggregateCatalog,true);
                // This fills the imports of o from both catalogs; a missing or ambiguous export
                // throws a composition exception, which ends up in the general handler.
                AttributedModelServices.ComposeParts(container,o);
                return true;
            }
            catch(System.IO.DirectoryNotFoundException dirnf)
            {
                ShowError(ErrorMessageInfo(o)+"\n"+dirnf.Message, "Directory Not Found");
                return false;
            }
            catch(ArgumentNullException argex)
            {
                ShowError(argex.Message, "Null Argument Passed"); 
                return false;
            }
            catch(UnauthorizedAccessException unaex)
            {
                // The inner exception's message is shown when there is one, otherwise the outer
                // message.
                ShowError((unaex.InnerException ?? unaex).Message, "Access To Folder Or File Denied"); 
                return false;
            }
            catch (ArgumentException ex)
            {
                ShowError(ErrorMessageInfo(o) + "\n" + ex.Message, "Provided Argument Not Valid");
                return false;
            }
            catch(System.IO.PathTooLongException pathException)
            {
                ShowError(ErrorMessageInfo(o) + "\n" + pathException.Message, "Source Path Too Long");
                return false;
            }
            catch (ReflectionTypeLoadException ex)
            {
                string errorMessage = string.Empty;
                // Each loader failure goes on its own line, so every type that could not load is
                // listed.
                foreach (Exception item in ex.LoaderExceptions)
                {
                    errorMessage = errorMessage + item.Message+"\n";
                }

                ShowError(ErrorMessageInfo(o) + "\n" + errorMessage, "Reflection Type Loading Error");
                return false;
            }
            catch (Exception ex)
            {
                ShowError(ErrorMessageInfo(o) + "\n" + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Initializes the container so that it can compose parts.
        /// </summary>
        /// <param name="catalogs">An array of catalogs. More specifically: DirectoryCatalogs, AssemblyCatalogs, or TypeCatalogs.</param>
        /// <returns>A boolean result whether it succeeded of failed.</returns>
        public static bool InitializeContainer(params ComposablePartCatalog[] catalogs)
        {
            try
            {
                AggregateCatalog aggc = new AggregateCatalog(catalogs);
                // This replaces any container set up earlier; parts composed before keep the
                // exports they already received.
                container = new CompositionContainer(aggc,true);
                return true;
            }
            catch (Exception ex)
            {
                ShowError(ErrorMessageInfo(ex.Message)+"\n"+ex.StackTrace);
                return false;
            }
        }
        static DirectoryCatalog directoryCatalog;
        static CompositionContainer container;
        static AggregateCatalog aggregateCatalog;
        static AssemblyCatalog assemblyCatalog;
        /// <summary>
        /// A method to add readable information about the object that is being parsed through. The name and the namespace will be displayed.
        /// </summary>
        /// <param name="o">The object to get the info from.</param>
        /// <returns>A string value that can be used when displaying an error.</returns>
        private static string ErrorMessageInfo(object o)
        {
            string info = string.Empty;
            if (o != null)
            {
                info = "Object.Module.ScopeName: " + o.GetType().Module.ScopeName;
                info = info + "\nObject.Name: " + o.GetType().Name;
                info = info + "\nObject.Namespace: " + o.GetType().Namespace;
            }
            else
                info = "Object is null!";
            return info;
        }
        /// <summary>
        /// Recompose an already initialized part.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="showMessageOnerror">if set to <c>true</c>, an error is reported when composing fails.</param>
        public static void ReComposePart(object obj, bool showMessageOnerror = true)
        {
            try
            {
                // A null object is ignored without any report.
                if (obj == null)
                {
                    return;
                }

                // If no Initialize method has run, the container is null and this throws; with
                // showMessageOnerror false that failure goes unreported.
                AttributedModelServices.ComposeParts(container, obj);
            }
            catch(Exception ex)
            {
                if (showMessageOnerror)
                {
                    ShowError(ErrorMessageInfo(obj) + "\n" + ex.Message);
                }
            }
        }
        /// <summary>
        /// If this is false, then show dialogs, otherwise throw an exception.
        /// </summary>
        public static bool AutoProcessing { get; set; }

        public static void ShowError(string message, string caption = null)
        {
            // Unattended runs must not block on a dialog, so the message is raised as an exception
            // instead; the caption is dropped.
            if (AutoProcessing==false)
            {
                if (caption == null)
                {
                    MessageBox.Show(message, "MEF error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    MessageBox.Show(message,caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                throw new Exception(message);
            }
        }
    }
}
