/*
 * Declares the switches the CommandLine parser reads and a separate holder for database connection
 * details. Nothing in this file fills CommandLineDBData from CommandLineOptions.
 */
using CommandLine;

namespace RenveRex.Helpers
{
    class CommandLineOptions
    {
        /// <summary>
        /// Every option is Required = false, so a switch left off the command line leaves its
        /// property null. Each switch can be given by its short letter or its long name, for
        /// example -i or --instance.
        /// </summary>
        [Option('t', "roboticTestServer", Required = false, HelpText = "Tests connection string")]
        public string RoboticTestServer { get; set; }

        [Option('i', "instance", Required = false, HelpText = "Instance name.")]
        public string Instance { get; set; }

        [Option('a', "test1", Required = false, HelpText = "Test1 string")]
        public string Test1 { get; set; }

        [Option('b', "test2", Required = false, HelpText = "Test2 string")]
        public string Test2 { get; set; }
    }

    class CommandLineDBData
    {
        internal string ServerName { get; set; }
        internal string DBName { get; set; }
        internal string AuthenticationType { get; set; }
        internal string UserName { get; set; }
        internal string Password { get; set; }

        /// <summary>
        /// Parameter names match the property names, so the this. prefix makes each assignment
        /// target the property rather than the parameter.
        /// </summary>
        internal CommandLineDBData(string ServerName, string DBName,
           string AuthenticationType, string UserName, string Password)
        {
            this.AuthenticationType = AuthenticationType;
            this.DBName = DBName;
            this.Password = Password;
            this.ServerName = ServerName;
            this.UserName = UserName;
        }
    }
}
