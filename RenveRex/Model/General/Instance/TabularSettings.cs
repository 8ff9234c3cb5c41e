/*
 * Holds tabular model settings: the storage mode, the impersonation mode and the impersonation
 * credentials. Validation errors are recorded through ClearErrors and AddError. A user name and
 * password are required only in ImpersonateAccount mode. Each validator clears its property's
 * errors and then adds one if the value is blank. Because changing the mode re-validates both
 * credentials, switching to another mode clears their errors.
 */
using Microsoft.AnalysisServices.Tabular;

namespace RenveRex.Model.General.Instance
{
    public class TabularSettings : ModelBase<TabularSettings>
    {
        /// <summary>
        /// Import is the default storage mode.
        /// </summary>
        private ModeType _tabularMode = ModeType.Import;

        public ModeType TabularMode
        {
            get
            {
                return _tabularMode;
            }
            set
            {
                _tabularMode = value;
                OnPropertyChanged(nameof(TabularMode));
            }
        }

        /// <summary>
        /// The default mode does not require credentials, so the empty defaults below start without
        /// errors.
        /// </summary>
        private ImpersonationMode _impersonationMode = ImpersonationMode.ImpersonateServiceAccount;

        public ImpersonationMode ImpersonationMode
        {
            get
            {
                return _impersonationMode;
            }
            set
            {
                _impersonationMode = value;
                // Changing the mode re-runs user-name and password validation, because a blank
                // user name or password is only an error in ImpersonateAccount mode.
                ValidateUserName();
                ValidatePassword();
            }
        }

        /// <summary>
        /// Field initializers bypass the setter, so no validation runs until a credential or the
        /// mode is set.
        /// </summary>
        private string _impersonationUserName = "";

        public string ImpersonationUserName
        {
            get
            {
                return _impersonationUserName;
            }
            set
            {
                // The field is stored before validation because the validator reads the property,
                // not the incoming value.
                _impersonationUserName = value;
                ValidateUserName();
                OnPropertyChanged(nameof(ImpersonationUserName));
            }
        }

        private string _impersonationPassword = "";

        public string ImpersonationPassword
        {
            get
            {
                return _impersonationPassword;
            }
            set
            {
                _impersonationPassword = value;
                ValidatePassword();
                OnPropertyChanged(nameof(ImpersonationPassword));
            }
        }

        #region Constructor

        public TabularSettings()
        {
        }

        #endregion

        #region Validators

        private void ValidateUserName()
        {
            ClearErrors(nameof(ImpersonationUserName));

            if (ImpersonationMode == ImpersonationMode.ImpersonateAccount)
            {
                // A whitespace-only value such as "  " counts as missing.
                if (string.IsNullOrWhiteSpace(ImpersonationUserName))
                    AddError(nameof(ImpersonationUserName), "User Name is required!");
            }
        }

        private void ValidatePassword()
        {
            ClearErrors(nameof(ImpersonationPassword));

            if (ImpersonationMode == ImpersonationMode.ImpersonateAccount)
            {
                if (string.IsNullOrWhiteSpace(ImpersonationPassword))
                    AddError(nameof(ImpersonationPassword), "Password is required!");
            }
        }

        #endregion
    }
}
