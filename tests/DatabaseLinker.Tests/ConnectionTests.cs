/*
 * Drives the add-in's connection handling end to end inside an AddInHost, which each test disposes
 * at the end of its using block. Forms the add-in opens are answered by the host's OnDialog
 * callback, which is set before the command that opens them. File prompts are answered through
 * FileDialog.Chooser in Choose. Results are checked in Component.connections, the .dlconnection
 * files under the user folder, registry values read with Elnerex.Utility, the option pane's
 * connection list and the captions of ribbon group 4.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Xunit;
using Control = Elnerex.MindManager.Interop.Control;
using FileDialog = Elnerex.MindManager.Interop.FileDialog;

namespace DatabaseLinker.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void AddedConnectionIsSavedListedEverywhereAndBrowsesRightAway()
        {
            // The database must exist before the dialogs run, since FillConnection lists the
            // server's databases and the end of the test browses its customers table.
            TestDatabase.Create();
            using (AddInHost host = new AddInHost())
            {
                List<bool> okEnabled = new List<bool>();
                List<string> databases = new List<string>();
                // Each of the two commands below opens a connection dialog that this callback
                // fills and confirms. So okEnabled gets three entries per dialog, and databases
                // gets the list from each.
                host.OnDialog = form => FillConnection(form, okEnabled, databases);
                AddConnection();
                // The second dialog enters the name "Shop" again; the assertions below expect it
                // stored as "Shop 1", while exactly one connection keeps the name "Shop".
                AddConnection();

                // OK stays disabled with an empty name, then with an empty server.
                Assert.Equal(new[] { false, false, true, false, false, true }, okEnabled);
                Assert.Contains(TestDatabase.Name, databases);
                Assert.Contains(Component.connections, c => c.name == "Shop 1");
                Connection connection = Component.connections.Single(c => c.name == "Shop");
                // A connection's uri is UriConnection, a dot and a key; the key alone names its
                // .dlconnection file and its registry values.
                string key = connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty);
                Connection saved = Connection.LoadConnectionFile(Path.Combine(host.UserFolder, "Database Linker", "Connections", key + ".dlconnection"));
                Assert.Equal(new[] { "Shop", AddInHost.MySqlSchemaUri, "127.0.0.1", TestDatabase.Name }, new[] { saved.name, saved.type, saved.server, saved.database });
                // The username and password typed in the dialog are read back from the registry
                // under the same key.
                Assert.Equal(new[] { TestDatabase.User, TestDatabase.Password }, new[] { Elnerex.Utility.LoadFromReg(key, "Username"), Elnerex.Utility.LoadFromReg(key, "Password") });
                Assert.Contains(connection, AddInHost.Get<ListBox>(Component.optionPane, "listBox_Connections").Items.Cast<Connection>());
                Assert.Contains("Shop", AddInHost.RibbonGroup[4].Controls.Cast<Control>().Select(c => c.Caption));

                // Selecting the new connection in the task pane lists its tables at once, within
                // the same host.
                TaskPaneTests.SelectConnection("Shop");
                Assert.Contains("customers", TaskPaneTests.Control<ComboBox>("comboBox_Table").Items.Cast<string>());
            }
        }

        [Fact]
        public void ExportedConnectionsAreImportedOnAFreshUserFolder()
        {
            // Declared outside the first host so the second, fresh host can import the same file.
            string file;
            TestDatabase.Create();
            // Starts with the saved connections Alpha, Beta and Gamma besides the default one.
            using (AddInHost host = new AddInHost(false, null, "Alpha", "Beta", "Gamma"))
            {
                // The map is exported too; its records of Gamma, deleted since, add nothing.
                foreach (string name in new[] { "Alpha", "Gamma" })
                {
                    TaskPaneTests.SelectConnection(name);
                    TaskPaneTests.SelectTable("customers");
                    TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem");
                }
                // Gamma is deleted through the option pane's handler before exporting, so the
                // export dialog no longer lists it.
                AddInHost.Get<ListBox>(Component.optionPane, "listBox_Connections").SelectedItem = Component.connections.First(c => c.name == "Gamma");
                AddInHost.Call(Component.optionPane, "button_Delete_Click", null, EventArgs.Empty);
                file = Path.Combine(host.UserFolder, "export.dlconfig");
                // The export dialog is answered by picking its first map, every connection but the
                // default sample one, and the target file, then clicking OK.
                host.OnDialog = form =>
                {
                    AddInHost.Get<ListBox>(form, "listBox_Maps").SetSelected(0, true);
                    ListBox list = AddInHost.Get<ListBox>(form, "listBox_Connections");
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        // The fresh host below creates its own default connection, so leaving it
                        // out here keeps that name in the imported list only once.
                        list.SetSelected(i, ((Connection)list.Items[i]).name != Properties.Resources.StringsDefaultSampleDatabaseName);
                    }
                    Choose(file, form, "button_Select_Click");
                    AddInHost.Get<Button>(form, "button_OK").PerformClick();
                };
                AddInHost.Call(Component.optionPane, "button_Export_Click", null, EventArgs.Empty);
            }

            using (AddInHost host = new AddInHost())
            {
                Choose(file, Component.optionPane, "button_Import_Click");
                // Only Alpha and Beta arrive from the file, in this order and ahead of the fresh
                // host's default connection.
                Assert.Equal(new[] { "Alpha", "Beta", Properties.Resources.StringsDefaultSampleDatabaseName }, Component.connections.Select(c => c.name));
                Assert.Equal(Component.connections, AddInHost.Get<ListBox>(Component.optionPane, "listBox_Connections").Items.Cast<Connection>());
                // One file for each listed connection and none for Gamma.
                Assert.Equal(3, Directory.GetFiles(Path.Combine(host.UserFolder, "Database Linker", "Connections")).Length);
            }
        }

        [Fact]
        public void ImportOfABrokenFileOrOfAnUnknownSchemaTypeAddsNothing()
        {
            using (AddInHost host = new AddInHost())
            {
                string broken = Path.Combine(host.UserFolder, "broken.dlconfig");
                string unknown = Path.Combine(host.UserFolder, "unknown.dlconfig");
                File.WriteAllText(broken, "no configuration");
                // Well-formed XML whose connection names a schema type that the file's empty
                // SchemaTypes does not define.
                File.WriteAllText(unknown, "<Configuration><Connections><Connection uri=\"uri:unknown.connection\" name=\"Unknown\" type=\"uri:unknown\" enabled=\"true\">" +
                    "<Server>127.0.0.1</Server></Connection></Connections><SchemaTypes /></Configuration>");
                Choose(broken, Component.optionPane, "button_Import_Click");
                Assert.Contains(Properties.Resources.ErrorLoadConfiguration, host.Messages);
                Choose(unknown, Component.optionPane, "button_Import_Click");
                // Only the connection created on the host's first run remains, along with its
                // single file.
                Assert.Single(Component.connections);
                Assert.Single(Directory.GetFiles(Path.Combine(host.UserFolder, "Database Linker", "Connections")));
            }
        }

        /// <summary>Clicks the button by its handler while the host's file dialog answers the file.</summary>
        private static void Choose(string file, object target, string handler)
        {
            // Chooser is static, so every file dialog opened by the handler answers this path.
            FileDialog.Chooser = dialog => file;
            try
            {
                AddInHost.Call(target, handler, null, EventArgs.Empty);
            }
            finally
            {
                // Reset even when the handler throws, so later dialogs get no stale answer.
                FileDialog.Chooser = null;
            }
        }

        private static void AddConnection()
        {
            // Ribbon group control 3 is the add-connection command; with OnDialog set, its dialog
            // has been filled by the time the assertions after it run.
            Assert.True(AddInHost.RibbonGroup[3].Command.Execute());
        }

        /// <summary>Fills DialogConnections as the user does, noting OK's state on the way, and clicks OK.</summary>
        private static void FillConnection(Form form, List<bool> okEnabled, List<string> databases)
        {
            // Local shorthand for reading a named control of this form.
            T Get<T>(string name) => AddInHost.Get<T>(form, name);
            ComboBox schemaTypes = Get<ComboBox>("comboBox_SchemaType");
            // Single throws unless the MySQL schema type appears exactly once in the combo box.
            schemaTypes.SelectedItem = schemaTypes.Items.Cast<SchemaType>().Single(s => s.uri == AddInHost.MySqlSchemaUri);
            Get<TextBox>("textBox_Server").Text = "127.0.0.1";
            // Server set but name empty: OK is expected disabled.
            okEnabled.Add(Get<Button>("button_OK").Enabled);
            Get<TextBox>("textBox_Server").Text = string.Empty;
            Get<TextBox>("textBox_Name").Text = "Shop";
            // Name set but server cleared: still disabled.
            okEnabled.Add(Get<Button>("button_OK").Enabled);
            Get<TextBox>("textBox_Server").Text = "127.0.0.1";
            // Both filled: OK is expected enabled, which completes this dialog's triple in the
            // asserted list.
            okEnabled.Add(Get<Button>("button_OK").Enabled);
            Get<TextBox>("textBox_Username").Text = TestDatabase.User;
            Get<TextBox>("textBox_Password").Text = TestDatabase.Password;
            // The drop-down handler is called directly to fill the database list with the username
            // and password just entered, so those must be set first.
            AddInHost.Call(form, "comboBox_Database_DropDown", Get<ComboBox>("comboBox_Database"), EventArgs.Empty);
            databases.AddRange(Get<ComboBox>("comboBox_Database").Items.Cast<string>());
            Get<ComboBox>("comboBox_Database").SelectedItem = TestDatabase.Name;
            Get<Button>("button_OK").PerformClick();
        }
    }
}
