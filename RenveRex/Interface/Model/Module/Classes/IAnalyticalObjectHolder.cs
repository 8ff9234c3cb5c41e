/*
 * Exposes one settable Analysis Services processable object held by an implementer.
 */
using Microsoft.AnalysisServices;

namespace RenveRex.Interface.Model.Module.Classes
{
    public interface IAnalyticalObjectHolder
    {
        ProcessableMajorObject AnalyticalObject { get; set; }
    }
}
