/*
 * Declares a progress display: callers set a message and a numeric progress, then show, hide or
 * close it, and can read or set IsClosed.
 */
using System.ServiceModel.Channels;

namespace RenveRex.Model.Interface
{
    public interface IProgressView
    {
        void SetMessage(string message);
        void SetProgress(double progress);
        void ShowProgress();
        bool IsClosed { get; set; }
        void CloseProgress();
        void HideProgress();
    }
}
