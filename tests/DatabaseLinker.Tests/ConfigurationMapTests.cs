using System;
using System.IO;
using System.Linq;
using Elnerex.MindManager.Interop;
using Xunit;
using ComboBox = System.Windows.Forms.ComboBox;
using Control = Elnerex.MindManager.Interop.Control;

namespace DatabaseLinker.Tests
{
    public class ConfigurationMapTests
    {
        [Fact]
        public void MarksSavedAtTheMapsPlaceConfigureTheConnectionAndComeBackOnTheNextMap()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                ConfigurationMap map = Configure("Test");
                Assert.Same(map.Document, host.Map);
                Assert.Equal(new[] { "customers", "notes", "orders", "remarks" }, Topics(map.Document.CentralTopic).Select(t => t.Text).OrderBy(t => t));
                Assert.Equal(new[] { "id", "name", "city", "age" }, Topics(Find(map, "customers")).Select(t => t.Text));
                Click(map, "button_Table", Find(map, "notes"));
                Click(map, "button_Basic", Find(map, "customers", "name"));
                Click(map, "button_Text", Find(map, "customers", "city"));
                Click(map, "button_Relation", Find(map, "customers", "id"), Find(map, "orders", "customer_id"));
                map.Document.Save();

                Connection saved = Connection.LoadConnectionFile(Path.Combine(host.UserFolder, "Database Linker", "Connections", Elnerex.Utility.CreateHash("Test") + ".dlconnection"));
                Assert.Equal(new[] { "notes" }, saved.Tables);
                Assert.Equal(new[] { "customers.name basic", "customers.city header" }, saved.Columns.Select(c => c.tableName + "." + c.columnName + (c.basic ? " basic" : "") + (c.header ? " header" : "")));
                Assert.Equal("customers [city]", string.Join("|", saved.TopicTitles.Select(t => t.tableName + " " + t.value)));
                Relation relation = Assert.Single(saved.Relations);
                Assert.Equal("customers: id -> orders: customer_id", relation.relationName);
                Assert.Equal(new[] { "customers", "orders", "remarks" }, BrowsedTables("Test"));

                // Closing the map disposes it; the next map of the connection shows the saved marks.
                DocumentBar bar = AddInHost.Get<DocumentBar>(map, "documentBar");
                map.Document.Close();
                Assert.Empty(Component.configurationMaps);
                Assert.True(bar.IsDisposed);
                Assert.Empty(map.Document.DocumentBars.Cast<object>());
                map = Configure("Test");
                Assert.True(Find(map, "notes").ContainsControlStripType(DatabaseLinker.UriControlStripConfigurationTable));
                Assert.True(Find(map, "customers", "name").GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeColumnBasic));
                Assert.True(Find(map, "customers", "city").ContainsControlStripType(DatabaseLinker.UriControlStripConfigurationTopic));
                Relationship relationship = Assert.Single(map.Document.Range(MmRange.mmRangeAllRelationships, true).Cast<Relationship>());
                Assert.Equal("customers: id -> orders: customer_id", relationship.AllCalloutTopics[1].Text);
            }
        }

        [Fact]
        public void SavingTheMapElsewhereStripsItAndKeepsTheConnection()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                ConfigurationMap map = Configure("Test");
                Click(map, "button_Table", Find(map, "notes"));
                map.Document.SaveAs(Path.Combine(host.UserFolder, "elsewhere.mmap"), false);

                Assert.Contains(Properties.Resources.ErrorSaveConfigurationLocation, host.Messages);
                Assert.All(map.Document.Range(MmRange.mmRangeAllTopics, true).Cast<Topic>(), t => Assert.False(t.ContainsAttributesNamespace(DatabaseLinker.Uri)));
                Assert.False(map.Document.DocumentBars.Cast<Elnerex.MindManager.Interop.DocumentBar>().Single().IsVisible);
                Assert.Empty(Connection.GetConnection(Component.connections.First(c => c.name == "Test").uri).Tables);
            }
        }

        [Fact]
        public void ARelationWithoutCalloutIsNamedByItsEndsAndABasicOnlyTableGetsAnEmptyTitle()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                ConfigurationMap map = Configure("Test");
                Click(map, "button_Basic", Find(map, "orders", "item"));
                Relationship relationship = Find(map, "orders", "customer_id").AllRelationships.AddToTopic(Find(map, "customers", "id"), string.Empty);
                relationship.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationRelation);
                map.Document.Save();

                Connection connection = Component.connections.First(c => c.name == "Test");
                Assert.Equal("orders: customer_id -> customers: id", Assert.Single(connection.Relations).relationName);
                TopicTitle title = Assert.Single(connection.TopicTitles);
                Assert.Equal("orders", title.tableName);
                Assert.Equal(string.Empty, title.value);
            }
        }

        [Fact]
        public void AnInvalidConnectionShowsTheWarningAndLeavesTheMapEmpty()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                Elnerex.Utility.SaveInReg(Elnerex.Utility.CreateHash("Test"), DatabaseLinker.RegistryPassword, "wrong");
                ConfigurationMap map = Configure("Test");

                Assert.Equal(new[] { "DialogError", Properties.Resources.ErrorConfiguratonConnectionInvalid }, host.Messages.Skip(host.Messages.Count - 2));
                Assert.Equal(0, map.Document.CentralTopic.AllSubTopics.Count);
                Assert.Equal(string.Empty, map.Document.FullName);
            }
        }

        /// <summary>Clicks the connection's button in the ribbon's configure popup (slot 4 of the add-in's group).</summary>
        private static ConfigurationMap Configure(string connectionName)
        {
            RibbonGroup tools = Component.application.Ribbon.Tabs.Cast<ribbonTab>().First().Groups[Ribbon.InsertTabToolsGroupUri];
            Control popup = tools.Controls.Cast<Control>().Last().Controls[4];
            Assert.True(popup.Controls.Cast<Control>().Single(c => c.Caption == connectionName).Command.Execute());
            return Component.configurationMaps.Last();
        }

        private static void Click(ConfigurationMap map, string button, params Topic[] selection)
        {
            map.Document.Selection.RemoveAll();
            foreach (Topic topic in selection)
            {
                map.Document.Selection.Add(topic);
            }
            AddInHost.Call(AddInHost.Get<DocumentBar>(map, "documentBar"), button + "_Click", null, EventArgs.Empty);
        }

        private static Topic[] Topics(Topic topic)
        {
            return topic.AllSubTopics.Cast<Topic>().ToArray();
        }

        private static Topic Find(ConfigurationMap map, string table, string column = null)
        {
            Topic topic = Topics(map.Document.CentralTopic).Single(t => t.Text == table);
            return column == null ? topic : Topics(topic).Single(t => t.Text == column);
        }

        /// <summary>Picks the connection in the task pane and returns the tables it lists.</summary>
        private static string[] BrowsedTables(string connectionName)
        {
            ComboBox connections = AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Connection");
            ComboBox tables = AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Table");
            connections.SelectedItem = Component.connections.First(c => c.name == connectionName);
            AddInHost.Call(Component.taskPane, "comboBox_Connection_SelectionChangeCommitted", connections, EventArgs.Empty);
            AddInHost.WaitFor(() => tables.Enabled);
            return tables.Items.Cast<object>().Select(t => t.ToString()).OrderBy(t => t).ToArray();
        }
    }
}
