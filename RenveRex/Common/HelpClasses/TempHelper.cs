/*
 * A single process-wide text buffer that any code can append to and read.
 */
using RenveRex.Model;
using System.Text;

namespace RenveRex.Common.HelpClasses
{
    public static class TempHelper
    {
        public static StringBuilder WrongIndexes = new StringBuilder();
    }
}
