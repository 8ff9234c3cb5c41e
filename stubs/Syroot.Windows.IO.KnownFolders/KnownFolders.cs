// Stand-in for Syroot.Windows.IO.KnownFolders, which no package registry serves here: the user's
// Downloads folder, the one known folder the program asks for.
using System;
using System.Runtime.InteropServices;

namespace Syroot.KnownFolders
{
    public class KnownFolder
    {
        private readonly Guid id;
        private readonly string name;

        internal KnownFolder(Guid id, string name)
        {
            this.id = id;
            this.name = name;
        }

        /// <summary>Where Windows keeps the folder for the current user; elsewhere the folder of that name in the user's home.</summary>
        public string Path
        {
            get
            {
                IntPtr path;
                if (Environment.OSVersion.Platform == PlatformID.Win32NT && SHGetKnownFolderPath(id, 0, IntPtr.Zero, out path) == 0)
                {
                    try { return Marshal.PtrToStringUni(path); }
                    finally { Marshal.FreeCoTaskMem(path); }
                }
                return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), name);
            }
        }

        [DllImport("shell32.dll")]
        private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid id, uint flags, IntPtr token, out IntPtr path);
    }
}

namespace Syroot.Windows.IO
{
    using Syroot.KnownFolders;

    public static class KnownFolders
    {
        public static KnownFolder Downloads { get; } = new KnownFolder(new Guid("374DE290-123F-4565-9164-39C4925E467B"), "Downloads");
    }
}
