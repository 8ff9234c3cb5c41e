/*
 * Builds an in-memory tabular model with two read roles and hands it to a connector subclass that
 * never contacts a server. The test then reads the JSON files written under the instance folder's
 * archive directory. xUnit makes a new class instance for each test and disposes it afterwards, so
 * each test gets its own temp folder, which Dispose removes.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json.Linq;
using RenveRex.Model;
using RenveRex.Model.Nav;
using RenveRex.SqlConnector;
using Xunit;

namespace RenveRex.Tests.Tabular
{
    /// <summary>
    /// The tabular analysis deploy and process archive the database's roles before they change
    /// anything (TabularDatabaseConnector.SerializeRolesAndPermissions): one TMSL createOrReplace
    /// script per role, which restores that role.
    /// </summary>
    public class TabularRolesArchiveTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so concurrent or repeated runs never
        /// share a folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexRoles_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Guarded because a test that fails before archiving leaves no folder to delete; the
            // delete is recursive.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void EachArchivedRoleScriptCreatesOrReplacesThatRole()
        {
            var instance = new BI4NavInstance { Name = "Demo", InstancePath = folder, InstanceTargetMode = InstanceTargetMode.Analysis_Tabular };
            var model = new Microsoft.AnalysisServices.Tabular.Model();
            model.Roles.Add(new ModelRole { Name = "ReadOnly", ModelPermission = ModelPermission.Read });
            model.Roles.Add(new ModelRole { Name = "bi4app_user_Anna", ModelPermission = ModelPermission.Read });
            var connector = new DeployedDatabase(instance, new Database("Demo") { Model = model });
            // Called before serializing so the overridden method has already placed the test
            // database on the connector.
            connector.ConnectToDatabase();

            connector.SerializeRolesAndPermissions();

            // Single also asserts that one archive run creates exactly one subfolder; its name is
            // not checked.
            var archive = Directory.GetDirectories(Path.Combine(folder, "0 Setup", "Roles and Permissions", "Archive")).Single();
            foreach (var role in new[] { "ReadOnly", "bi4app_user_Anna" })
            {
                var command = JObject.Parse(File.ReadAllText(Path.Combine(archive, role + ".json")))["createOrReplace"];
                // The object path names both the database and the role, and the role body carries
                // the same name, so replaying a file recreates that role.
                Assert.Equal("Demo", (string)command["object"]["database"]);
                Assert.Equal(role, (string)command["object"]["role"]);
                Assert.Equal(role, (string)command["role"]["name"]);
            }
        }

        /// <summary>The program's connector on a server that holds the instance's deployed database.</summary>
        internal class DeployedDatabase : TabularDatabaseConnector
        {
            private readonly Database database;

            public DeployedDatabase(RalreTo instance, Database database) : base(instance, null) { this.database = database; }

            /// <summary>
            /// Ignores databaseName and always reports success.
            /// </summary>
            public override bool ConnectToDatabase(string databaseName = "")
            {
                SetAnalysisDatabase(database);
                return true;
            }
        }
    }
}
