namespace RenveRex.Model.Interface
{
    /// <summary>
    /// Progress display for long-running tasks; IsClosed marks a message or unfinished progress
    /// left after its task ended.
    /// </summary>
    public interface IProgressView
    {
        void SetMessage(string message);
        void SetProgress(double progress);
        void ShowProgress();

        /// <summary>
        /// Tato property urcuje, ci bola vypisana sprava, ktora este nebola zavrata, bol vypisany progress, ktory stale nebol 100%
        /// ale dana uloha bola ukoncena.
        /// </summary>
        bool IsClosed { get; set; }
        void CloseProgress();

        void HideProgress();
    }
}
