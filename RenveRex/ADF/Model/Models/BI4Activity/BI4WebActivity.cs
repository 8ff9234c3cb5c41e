/*
 * Models a WEB activity holding a user name, a password and a URL.
 */
using System.Collections.Generic;

namespace RenveRex.ADF.Model.Models.BI4Activity
{
    public class BI4WebActivity : BI4ActivityBase
    {
        public string Username { get; set; }
        public string Password { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// Stores all three as given and starts with an empty dependency list, which the
        /// five-argument overload replaces.
        /// </summary>
        public BI4WebActivity(string Name, string Username, string Password, string Url) : base(BI4ActivityType.WEB, Name)
        {
            this.Username = Username;
            this.Password = Password;
            this.Url = Url;
            Dependencies = new List<BI4ActivityDependency>();
        }

        public BI4WebActivity(string Name, string Username, string Password, string Url,
            List<BI4ActivityDependency> Dependencies) : this(Name, Username, Password, Url)
        {
            this.Dependencies = Dependencies;
        }
    }
}
