/*
 * Drives the configuration map. A connection's configure button opens a map with one topic per
 * table and the table's columns under it, and document-bar buttons mark the selected topics as
 * hidden tables, basic columns, title columns or relations. Saving the map at its own place writes
 * those marks into the connection file and the in-memory connection. Saving it elsewhere strips
 * the add-in's attributes, hides the bar and leaves the connection alone. Closing the map disposes
 * its bar, and the next map of the same connection shows the saved marks again.
 */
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
                // Marks stored for a table the database no longer has are left off the map.
                AddInHost.TestConnection.Relations.Add(new Relation { primaryTable = "gone", primaryKey = "id", foreignTable = "orders", foreignKey = "customer_id" });
                AddInHost.TestConnection.Tables.Add("gone");
                AddInHost.TestConnection.Columns.Add(new Column { tableName = "gone", columnName = "title", header = true });
                Document map = Configure("Test");
                // The order of the table topics is not checked, hence OrderBy; columns keep the
                // table's order.
                Assert.Equal(new[] { "customers", "notes", "orders", "remarks" }, Texts(map.CentralTopic).OrderBy(t => t));
                Assert.Equal(new[] { "id", "name", "city", "age" }, Texts(Find("customers")));
                Click("button_Table", Find("notes"));
                Click("button_Basic", Find("customers", "name"));
                Click("button_Text", Find("customers", "city"));
                // The first selected topic is the primary end and the second the foreign end,
                // giving "customers: id -> orders: customer_id".
                Click("button_Relation", Find("customers", "id"), Find("orders", "customer_id"));
                // Marks are captured before saving, to compare with the map reopened at the end.
                string marks = Marks(map);
                // Saved at its place, named in other letter case, while another map is active.
                host.Application.AllDocuments.Cast<Document>().First().Activate();
                map.SaveAs(Path.ChangeExtension(map.FullName, DatabaseLinker.ExtensionConfigurationMap.ToUpperInvariant()), false);

                Connection saved = Connection.LoadConnectionFile(Path.Combine(host.UserFolder, "Database Linker", "Connections", Elnerex.Utility.CreateHash("Test") + ".dlconnection"));
                Assert.Equal(new[] { "notes" }, saved.Tables);
                // button_Basic marked name as basic, and button_Text marked city as the title
                // column, which produced the template "[city]".
                Assert.Equal(new[] { "customers.name basic", "customers.city title" }, saved.Columns.Select(c => c.tableName + "." + c.columnName + (c.basic ? " basic" : " title")));
                Assert.Equal("customers [city]", string.Join("|", saved.TopicTitles.Select(t => t.tableName + " " + t.value)));
                Assert.Equal("customers: id -> orders: customer_id", Assert.Single(saved.Relations).relationName);
                TaskPaneTests.SelectConnection("Test");
                // notes, marked with button_Table, no longer appears in the task pane's table
                // list.
                Assert.Equal(new[] { "customers", "orders", "remarks" }, TaskPaneTests.Control<ComboBox>("comboBox_Table").Items.Cast<string>().OrderBy(t => t));

                // Records added now get the title template, the basic column and the relation command.
                TaskPaneTests.SelectTable("customers");
                TaskPaneTests.AddToMap("allNewMapToolStripMenuItem");
                // The collection is 1-based, so [1] is customer 1, titled by its city, Bergen.
                Topic record = host.Map.CentralTopic.AllSubTopics[1];
                Assert.Equal("Bergen", record.Text);
                Assert.Equal(new[] { "name" }, record.DataContainer.CustomProperties.CustomPropertyCollection.Cast<CustomProperty>().Where(p => p.Basic).Select(p => p.Uri));
                // The relation command's uri is the relation command prefix, the connection's hash
                // and the relation's uri, joined by dots.
                Assert.NotNull(Commands.GetCommand(DatabaseLinker.UriCommandRelation + "." + Elnerex.Utility.CreateHash("Test") + "." + saved.Relations[0].uri));

                // Closing the map disposes it; the next map of the connection shows the saved marks.
                DocumentBar bar = AddInHost.Get<DocumentBar>(Component.configurationMaps.Single(), "documentBar");
                map.Close();
                Assert.Empty(Component.configurationMaps);
                Assert.True(bar.IsDisposed);
                Assert.Empty(map.DocumentBars.Cast<object>());
                Assert.Equal(marks, Marks(Configure("Test")));
            }
        }

        [Fact]
        public void SavingTheMapElsewhereStripsItAndKeepsTheConnection()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                Document map = Configure("Test");
                Click("button_Table", Find("notes"));
                // A place outside the connection's folder makes the add-in reject the save.
                map.SaveAs(Path.Combine(host.UserFolder, "elsewhere.mmap"), false);

                Assert.Contains(Properties.Resources.ErrorSaveConfigurationLocation, host.Messages);
                Assert.All(map.Range(MmRange.mmRangeAllTopics, true).Cast<Topic>(), t => Assert.False(t.ContainsAttributesNamespace(DatabaseLinker.Uri)));
                Assert.False(map.DocumentBars.Cast<Elnerex.MindManager.Interop.DocumentBar>().Single().IsVisible);
                Assert.Empty(Component.connections.First(c => c.name == "Test").Tables);
            }
        }

        [Fact]
        public void ARelationWithoutCalloutIsNamedByItsEndsAndABasicOnlyTableGetsAnEmptyTitle()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                Document map = Configure("Test");
                Click("button_Basic", Find("orders", "item"));
                // A relationship drawn by hand from orders.customer_id to customers.id, with an
                // empty callout and tagged as a configuration relation. Its name is built from its
                // ends in drawing order.
                Find("orders", "customer_id").AllRelationships.AddToTopic(Find("customers", "id"), string.Empty)
                    .GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationRelation);
                map.Save();

                Connection connection = Component.connections.First(c => c.name == "Test");
                Assert.Equal("orders: customer_id -> customers: id", Assert.Single(connection.Relations).relationName);
                // A table with only a basic column gets an empty title value, so it joins as
                // "orders ".
                Assert.Equal("orders ", string.Join("|", connection.TopicTitles.Select(t => t.tableName + " " + t.value)));
            }
        }

        [Fact]
        public void AnInvalidConnectionShowsTheWarningAndLeavesTheMapEmpty()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                // A wrong password is stored under the connection's key before the map is opened.
                Elnerex.Utility.SaveInReg(Elnerex.Utility.CreateHash("Test"), DatabaseLinker.RegistryPassword, "wrong");
                Document map = Configure("Test");

                // After the first message, the only entries must be the error dialog's type name
                // and then the invalid-connection text.
                Assert.Equal(new[] { "DialogError", Properties.Resources.ErrorConfiguratonConnectionInvalid }, host.Messages.Skip(1));
                Assert.Empty(Texts(map.CentralTopic));
                // An empty FullName shows the map was never saved.
                Assert.Equal(string.Empty, map.FullName);
            }
        }

        /// <summary>Clicks the connection's button in the configure popup, slot 4 of the add-in's ribbon group.</summary>
        private static Document Configure(string connectionName)
        {
            // Single requires exactly one control in the configure popup with that caption;
            // Execute must report success.
            Assert.True(AddInHost.RibbonGroup[4].Controls.Cast<Control>().Single(c => c.Caption == connectionName).Command.Execute());
            return Component.configurationMaps.Last().Document;
        }

        /// <summary>Selects the topics on the open configuration map and clicks the document bar's button.</summary>
        private static void Click(string button, params Topic[] selection)
        {
            // Every helper acts on the newest configuration map, the last one opened.
            ConfigurationMap map = Component.configurationMaps.Last();
            map.Document.Selection.RemoveAll();
            foreach (Topic topic in selection)
            {
                map.Document.Selection.Add(topic);
            }
            // Calls the bar's private click handler directly, with a null sender.
            AddInHost.Call(AddInHost.Get<DocumentBar>(map, "documentBar"), button + "_Click", null, EventArgs.Empty);
        }

        /// <summary>The topics with their control strips and the relationships with their callouts.</summary>
        private static string Marks(Document map)
        {
            // Each topic's text followed by its control strip types joined by commas, then each
            // relationship's first callout text, all joined by spaces.
            return string.Join(" ", map.Range(MmRange.mmRangeAllTopics, true).Cast<Topic>().Select(t => t.Text + string.Join(",", t.ControlStripTypes))
                .Concat(map.Range(MmRange.mmRangeAllRelationships, true).Cast<Relationship>().Select(r => r.AllCalloutTopics[1].Text)));
        }

        private static string[] Texts(Topic topic)
        {
            return topic.AllSubTopics.Cast<Topic>().Select(t => t.Text).ToArray();
        }

        /// <summary>The topic of a table, or of a column under its table, on the open configuration map.</summary>
        private static Topic Find(params string[] path)
        {
            Topic topic = Component.configurationMaps.Last().Document.CentralTopic;
            foreach (string text in path)
            {
                // At each level the text must match exactly one child, or Single throws.
                topic = topic.AllSubTopics.Cast<Topic>().Single(t => t.Text == text);
            }
            return topic;
        }
    }
}
