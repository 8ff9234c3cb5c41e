/*
 * Role metadata holding a name, a role-wide permission level that starts at None, its members and
 * its per-object permissions; both lists start empty rather than null.
 */
using RenveRex.Model.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class RoleCore : MetadataCore, IRole
    {
        private string _bi4name;
        public string BI4Name
        {
            get => _bi4name;

            set
            {
                // The OnBI4NameChanged hook runs before the change notification, and this setter
                // discards its return value.
                _bi4name = value;
                OnBI4NameChanged();
                OnPropertyChanged(nameof(BI4Name));
            }
        }

        public PermissionLevel       PermissionLevel { get; set; } = PermissionLevel.None;
        public List<RoleMemberCore>  Members         { get; set; } = new List<RoleMemberCore>();
        public List<ObjectPermissionCore> ObjectPermissions { get; set; } = new List<ObjectPermissionCore>();

        [JsonConstructor]
        public RoleCore() { }

        #region "Method"

        /// <summary>
        /// on bi4 name changed
        /// </summary>
        /// <returns>is changed</returns>
        public virtual bool OnBI4NameChanged()
        {
            // The base class always reports false.
            var isChanged = false;

            return isChanged;
        }
        #endregion
    }
}
