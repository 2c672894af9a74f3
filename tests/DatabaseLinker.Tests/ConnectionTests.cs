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
            TestDatabase.Create();
            using (AddInHost host = new AddInHost())
            {
                List<bool> okEnabled = new List<bool>();
                List<string> databases = new List<string>();
                host.OnDialog = form => FillConnection(form, okEnabled, databases);
                AddConnection();
                AddConnection();

                // OK stays disabled with an empty name, then with an empty server.
                Assert.Equal(new[] { false, false, true, false, false, true }, okEnabled);
                Assert.Contains(TestDatabase.Name, databases);
                Connection connection = Component.connections.Single(c => c.name == "Shop");
                Assert.Contains(Component.connections, c => c.name == "Shop 1");
                Assert.Equal(new[] { AddInHost.MySqlSchemaUri, "127.0.0.1", TestDatabase.Name }, new[] { connection.type, connection.server, connection.database });
                string key = connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty);
                Assert.Equal("Shop", Connection.LoadConnectionFile(Path.Combine(host.UserFolder, "Database Linker", "Connections", key + ".dlconnection")).name);
                Assert.Equal(new[] { TestDatabase.User, TestDatabase.Password }, new[] { Elnerex.Utility.LoadFromReg(key, "Username"), Elnerex.Utility.LoadFromReg(key, "Password") });
                Assert.Contains(connection, AddInHost.Get<ListBox>(Component.optionPane, "listBox_Connections").Items.Cast<Connection>());
                RibbonGroup tools = host.Application.Ribbon.Tabs.Cast<ribbonTab>().First().Groups[Ribbon.InsertTabToolsGroupUri];
                Assert.Contains("Shop", tools.Controls.Cast<Control>().Last().Controls[4].Controls.Cast<Control>().Select(c => c.Caption));

                ComboBox connections = AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Connection");
                ComboBox tables = AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Table");
                connections.SelectedItem = connection;
                AddInHost.Call(Component.taskPane, "comboBox_Connection_SelectionChangeCommitted", connections, EventArgs.Empty);
                AddInHost.WaitFor(() => tables.Enabled);
                Assert.Contains("customers", tables.Items.Cast<object>().Select(t => t.ToString()));
            }
        }

        [Fact]
        public void ExportedConnectionsAreImportedOnAFreshUserFolder()
        {
            string file = Path.Combine(Path.GetTempPath(), "dblinker-" + Guid.NewGuid().ToString("N") + ".dlconfig");
            FileDialog.Chooser = dialog => file;
            try
            {
                using (AddInHost host = new AddInHost(false, null, "Alpha", "Beta"))
                {
                    host.OnDialog = form =>
                    {
                        ListBox list = AddInHost.Get<ListBox>(form, "listBox_Connections");
                        for (int i = 0; i < list.Items.Count; i++)
                        {
                            list.SetSelected(i, ((Connection)list.Items[i]).name != Properties.Resources.StringsDefaultSampleDatabaseName);
                        }
                        AddInHost.Call(form, "button_Select_Click", null, EventArgs.Empty);
                        AddInHost.Get<Button>(form, "button_OK").PerformClick();
                    };
                    AddInHost.Call(Component.optionPane, "button_Export_Click", null, EventArgs.Empty);
                    Assert.Contains("DialogExport", host.Messages);
                }

                using (AddInHost host = new AddInHost())
                {
                    AddInHost.Call(Component.optionPane, "button_Import_Click", null, EventArgs.Empty);
                    Assert.Equal(new[] { "Alpha", "Beta", Properties.Resources.StringsDefaultSampleDatabaseName }, Component.connections.Select(c => c.name));
                    Assert.Equal(Component.connections, AddInHost.Get<ListBox>(Component.optionPane, "listBox_Connections").Items.Cast<Connection>());
                    Assert.Equal(Component.connections, AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Connection").Items.Cast<Connection>());
                    Assert.Equal(3, Directory.GetFiles(Path.Combine(host.UserFolder, "Database Linker", "Connections"), "*.dlconnection").Length);
                }
            }
            finally
            {
                FileDialog.Chooser = null;
                File.Delete(file);
            }
        }

        [Fact]
        public void ImportOfABrokenFileOrOfAnUnknownSchemaTypeAddsNothing()
        {
            string file = Path.Combine(Path.GetTempPath(), "dblinker-" + Guid.NewGuid().ToString("N") + ".dlconfig");
            FileDialog.Chooser = dialog => file;
            try
            {
                using (AddInHost host = new AddInHost())
                {
                    File.WriteAllText(file, "no configuration");
                    AddInHost.Call(Component.optionPane, "button_Import_Click", null, EventArgs.Empty);
                    Assert.Contains(Properties.Resources.ErrorLoadConfiguration, host.Messages);

                    // The failed load leaves its reader open, so the second file goes beside the first.
                    FileDialog.Chooser = dialog => file + ".dlconfig";
                    File.WriteAllText(file + ".dlconfig", "<Configuration><Connections><Connection uri=\"uri:unknown.connection\" name=\"Unknown\" type=\"uri:unknown\" enabled=\"true\">" +
                        "<Server>127.0.0.1</Server></Connection></Connections><SchemaTypes /></Configuration>");
                    AddInHost.Call(Component.optionPane, "button_Import_Click", null, EventArgs.Empty);
                    Assert.Single(Component.connections);
                    Assert.Single(AddInHost.Get<ListBox>(Component.optionPane, "listBox_Connections").Items);
                    Assert.Single(Directory.GetFiles(Path.Combine(host.UserFolder, "Database Linker", "Connections")));
                }
            }
            finally
            {
                FileDialog.Chooser = null;
                File.Delete(file);
                File.Delete(file + ".dlconfig");
            }
        }

        /// <summary>Clicks the ribbon's add button (slot 3 of the add-in's group).</summary>
        private static void AddConnection()
        {
            RibbonGroup tools = Component.application.Ribbon.Tabs.Cast<ribbonTab>().First().Groups[Ribbon.InsertTabToolsGroupUri];
            Assert.True(tools.Controls.Cast<Control>().Last().Controls[3].Command.Execute());
        }

        /// <summary>Fills DialogConnections as the user does, noting OK's state on the way, and clicks OK.</summary>
        private static void FillConnection(Form form, List<bool> okEnabled, List<string> databases)
        {
            ComboBox schemaTypes = AddInHost.Get<ComboBox>(form, "comboBox_SchemaType");
            TextBox server = AddInHost.Get<TextBox>(form, "textBox_Server");
            TextBox name = AddInHost.Get<TextBox>(form, "textBox_Name");
            Button ok = AddInHost.Get<Button>(form, "button_OK");
            schemaTypes.SelectedItem = schemaTypes.Items.Cast<SchemaType>().Single(s => s.uri == AddInHost.MySqlSchemaUri);
            server.Text = "127.0.0.1";
            okEnabled.Add(ok.Enabled);
            server.Text = string.Empty;
            name.Text = "Shop";
            okEnabled.Add(ok.Enabled);
            server.Text = "127.0.0.1";
            okEnabled.Add(ok.Enabled);
            AddInHost.Get<TextBox>(form, "textBox_Username").Text = TestDatabase.User;
            AddInHost.Get<TextBox>(form, "textBox_Password").Text = TestDatabase.Password;

            ComboBox database = AddInHost.Get<ComboBox>(form, "comboBox_Database");
            AddInHost.Call(form, "comboBox_Database_DropDown", database, EventArgs.Empty);
            databases.AddRange(database.Items.Cast<object>().Select(d => d.ToString()));
            database.SelectedItem = TestDatabase.Name;
            ok.PerformClick();
        }
    }
}
