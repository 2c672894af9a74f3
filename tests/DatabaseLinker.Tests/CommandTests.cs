/*
 * Runs the add-in's topic commands (info, disconnect, convert and edit) through the command
 * registry on a map whose central topic holds the linked customer records. Each test recreates the
 * database and a host with the "Test" connection, selects one record found by its text, and
 * executes a command. It then checks the topic's business type, custom properties, title or
 * subtopics, or the message text the host's timer captured. The edit test answers the modal dialog
 * through OnDialog before executing, and the last test checks that an expired trial makes every
 * command return false without showing anything.
 */
using System.Linq;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Xunit;

namespace DatabaseLinker.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// Clears the selection first, so the command acts on exactly this one topic, and returns
        /// the topic for chaining.
        /// </summary>
        private static Topic Select(AddInHost host, Topic topic)
        {
            host.Map.Selection.RemoveAll();
            host.Map.Selection.Add(topic);
            return topic;
        }

        /// <summary>
        /// The database must exist before the host connects; the customers table is then browsed
        /// and all its records are added under the central topic.
        /// </summary>
        private static AddInHost HostWithCustomers()
        {
            TestDatabase.Create();
            AddInHost host = new AddInHost(false, null, "Test");
            TaskPaneTests.BrowseCustomers();
            TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem");
            return host;
        }

        [Fact]
        public void InfoTellsServerDatabaseAndTableOrThatThereIsNoInformation()
        {
            using (AddInHost host = HostWithCustomers())
            {
                Select(host, LinkedTopicTests.Record(host.Map.CentralTopic, "Customer 01"));
                Assert.True(Commands.GetCommand(DatabaseLinker.UriCommandInfo).Execute());
                // The info message box was closed by the host's timer, which left its text as the
                // last entry in Messages.
                string info = host.Messages.Last();
                Assert.Contains(": 127.0.0.1", info);
                Assert.Contains(": " + TestDatabase.Name, info);
                Assert.Contains(": customers", info);

                Select(host, host.Map.CentralTopic);
                Commands.GetCommand(DatabaseLinker.UriCommandInfo).Execute();
                // The unlinked central topic has nothing to report, so three lines of the message
                // carry the no-information caption.
                Assert.Equal(3, host.Messages.Last().Split('\n').Count(l => l.Contains(Properties.Resources.CaptionNoInformationAvailable)));
            }
        }

        [Fact]
        public void DisconnectTakesTheTopicOfflineAndConvertUnlinksItIntoSubtopics()
        {
            using (AddInHost host = HostWithCustomers())
            {
                Topic offline = Select(host, LinkedTopicTests.Record(host.Map.CentralTopic, "Customer 01"));
                Commands.GetCommand(DatabaseLinker.UriCommandDisconnect).Execute();
                Assert.StartsWith(DatabaseLinker.UriBusinessTypeOffline, offline.BusinessTopic.BusinessTypeUri);
                // Customer 01 is i = 1, so its city is cities[1 % 3] = Bergen, kept as a custom
                // property after going offline.
                Assert.Equal("Bergen", offline.DataContainer.CustomProperties.GetCustomPropertyValue("city"));

                // An offline topic of another table keeps its own properties and title.
                TaskPaneTests.SelectTable("orders");
                TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem");
                Topic order = Select(host, LinkedTopicTests.Record(host.Map.CentralTopic, "1: Item 2"));
                Commands.GetCommand(DatabaseLinker.UriCommandDisconnect).Execute();
                // Offline topics of different tables get different business types.
                Assert.NotEqual(offline.BusinessTopic.BusinessTypeUri, order.BusinessTopic.BusinessTypeUri);
                Assert.Equal("1: Item 2", order.Text);
                Assert.Equal("Item 2", order.DataContainer.CustomProperties.GetCustomPropertyValue("item"));

                Topic converted = Select(host, LinkedTopicTests.Record(host.Map.CentralTopic, "Customer 02"));
                Commands.GetCommand(DatabaseLinker.UriCommandConvert).Execute();
                // Convert turns each column except id into a subtopic. The collection is 1-based,
                // so [2] is city and its first child holds Customer 02's city, cities[2] = Paris.
                Assert.Equal(new[] { "name", "city", "age" }, converted.AllSubTopics.Cast<Topic>().Select(t => t.Text));
                Assert.Equal("Paris", converted.AllSubTopics[2].AllSubTopics[1].Text);
                // An empty business type and no add-in attributes mean the topic is no longer
                // linked at all.
                Assert.Equal(string.Empty, converted.BusinessTopic.BusinessTypeUri);
                Assert.False(converted.ContainsAttributesNamespace(DatabaseLinker.Uri));
            }
        }

        [Fact]
        public void EditGivesAllTopicsOfTheTypeNewBasicPropertiesAndTitleAndSavesThem()
        {
            using (AddInHost host = HostWithCustomers())
            {
                Topic topic = Select(host, LinkedTopicTests.Record(host.Map.CentralTopic, "Customer 01"));
                string oldType = topic.BusinessTopic.BusinessTypeUri;
                // The timer calls this handler while the edit dialog is modal. It sets the title
                // template, unchecks the first listed property, applies the change to all topics
                // of the type, asks to save, and invokes the OK handler by reflection.
                host.OnDialog = form =>
                {
                    AddInHost.Get<TextBox>(form, "textBox_TopicText").Text = "[city] ([age])";
                    AddInHost.Get<CheckedListBox>(form, "checkedListBox_Properties").SetItemChecked(0, false);
                    AddInHost.Get<CheckBox>(form, "checkBox_ChangeForAll").Checked = true;
                    AddInHost.Get<CheckBox>(form, "checkBox_Save").Checked = true;
                    AddInHost.Call(form, "button_OK_Click", null, null);
                };
                Assert.True(Commands.GetCommand(DatabaseLinker.UriCommandEdit).Execute());

                Assert.Contains("DialogBusinessTypes", host.Messages);
                // The template "[city] ([age])" on Customer 01 (Bergen, 21) gives "Bergen (21)".
                // The second check expects Customer 02's age, 22, on the record found by the text
                // Paris.
                Assert.Equal("Bergen (21)", topic.Text);
                Assert.Equal("Paris (22)", LinkedTopicTests.Record(host.Map.CentralTopic, "Paris").Text);
                Assert.NotEqual(oldType, topic.BusinessTopic.BusinessTypeUri);
                // Only city stays basic once the first property is unchecked.
                Assert.Equal(new[] { "city" }, topic.DataContainer.CustomProperties.CustomPropertyCollection.Cast<CustomProperty>().Where(p => p.Basic).Select(p => p.Uri));

                // Ticking Save wrote the new template and basic flags into the connection file
                // named by the hash of "Test".
                Connection saved = Connection.LoadConnectionFile(host.UserFolder + "/Database Linker/Connections/" + Elnerex.Utility.CreateHash("Test") + DatabaseLinker.ExtensionConnection);
                Assert.Equal("[city] ([age])", saved.GetTopicTitle("customers"));
                Assert.True(saved.IsBasicColumn("customers", "city"));
                Assert.False(saved.IsBasicColumn("customers", "name"));
            }
        }

        [Fact]
        public void AnExpiredTrialLeavesTheTopicCommandsDisabled()
        {
            // A host with an expired trial and no saved connections; no database is needed.
            using (AddInHost host = new AddInHost(true))
            {
                host.Map.Selection.Add(host.Map.CentralTopic);
                // The message count is taken first, to prove the commands show no box or dialog.
                int messages = host.Messages.Count;
                foreach (string uri in new[] { DatabaseLinker.UriCommandInfo, DatabaseLinker.UriCommandDisconnect, DatabaseLinker.UriCommandConvert, DatabaseLinker.UriCommandEdit })
                {
                    Assert.False(Commands.GetCommand(uri).Execute());
                }
                Assert.Equal(messages, host.Messages.Count);
                Assert.Equal(string.Empty, host.Map.CentralTopic.BusinessTopic.BusinessTypeUri);
            }
        }
    }
}
