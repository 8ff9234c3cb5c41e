using System.Windows.Documents;

namespace RenveRex.Common.HelpClasses
{
    /// <summary>
    /// A reserved word FlowDocumentManager found, with where it starts and ends in the document.
    /// </summary>
    public class Tag
    {
        public TextPointer StartPosition { get; set; }

        public TextPointer EndPosition { get; set; }

        public string Word { get; set; }
    }
}
