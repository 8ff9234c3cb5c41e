/*
 * Holds three private enum-synchronisation flags that no other class can read or set.
 */
namespace RenveRex.Model.Modules.Translations
{
    public class SyncOptions
    {
        private bool IsMandatoryEnumSync { get; set; }

        private bool IsEnumSyncEnabled { get; set; }

        private bool IsEnumColumn { get; set; }
    }
}
