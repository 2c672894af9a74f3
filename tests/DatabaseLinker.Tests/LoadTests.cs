using System.IO;
using System.Linq;
using Elnerex.MindManager.Interop;
using Microsoft.Win32;
using Xunit;

namespace DatabaseLinker.Tests
{
    public class LoadTests
    {
        [Fact]
        public void LoadRegistersEverythingOnceAndUnloadTakesItAllBack()
        {
            string userFolder;
            using (AddInHost host = new AddInHost())
            {
                userFolder = host.UserFolder;
                Application app = host.Application;
                Assert.Equal(1, app.TaskPanes.Count);
                Assert.Equal(1, app.OptionPanes.Count);
                Assert.Equal(6, app.Events.Count);
                Assert.True(app.ControlStripTypeRegistry.IsRegistered(DatabaseLinker.UriControlStripRelationStrong));
                Assert.Contains(app.Commands.Cast<Command>(), c => c.RegisteredName == DatabaseLinker.UriCommandInfo);
                // First run: folders, the default connection (its sample database is not shipped) and the registry values.
                Assert.Contains(Properties.Resources.ErrorFindOriginalDatabase, host.Messages);
                Assert.Single(Directory.GetFiles(userFolder + "/Database Linker/Connections"));
                Assert.Single(Component.connections);
                Assert.True(Elnerex.Utility.GetKey(DatabaseLinker.RegistryRunOnce));
                host.Dispose();

                Assert.Equal(0, app.TaskPanes.Count + app.OptionPanes.Count + app.Events.Count + app.Commands.Count + app.BusinessTypeRegistry.Count);
                Assert.False(app.ControlStripTypeRegistry.IsRegistered(DatabaseLinker.UriControlStripRelationStrong));
            }

            // A later run loads the saved connection and does not run the first-run setup again.
            using (AddInHost host = new AddInHost(false, userFolder))
            {
                Assert.DoesNotContain(Properties.Resources.ErrorFindOriginalDatabase, host.Messages);
                Assert.Single(Component.connections);
            }

            // A first run that finds saved connections lists them with the default one in order.
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                Assert.Equal(new[] { Properties.Resources.StringsDefaultSampleDatabaseName, "Test" }, Component.connections.Select(c => c.name));
            }
        }
    }
}
