namespace RenveRex.Data.Module
{
    /// <summary>
    /// A cube or dimension module as the instance file records it: by module name, with its
    /// selection.
    /// </summary>
    public class InstanceModule
    {
        public string ModuleName { get; set; }
        public bool IsSelected { get; set; }
    }

    /// <summary>
    /// A module a licence covers: its module ID and the date the licence for it expires.
    /// </summary>
    public class LicenseModule
    {
        public string RenveRexModuleID { get; set; }
        public string ExpirationDate { get; set; }
    }
}
