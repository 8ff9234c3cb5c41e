/*
 * Hands callers the assembly that contains this class, via reflection.
 */
using System.Reflection;

namespace RenveRex.Module
{
    public class Modules
    {
        public static System.Reflection.Assembly GetAssembly()
        {
            // Gives this class's own assembly, not the calling assembly.
            return Assembly.GetExecutingAssembly();
        }
    }
}
