/*
 * Tests of topics bound to records: Refresh reads the row again, a failed read leaves the topic
 * untouched, and a deleted row turns the topic offline. An edit of a custom property goes back to
 * the database only for a keyed record of a present, connected connection while editing is allowed
 * in the registry. Record and Edit are shared with RelationTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elnerex.MindManager.Interop;
using Xunit;

namespace DatabaseLinker.Tests
{
    public class LinkedTopicTests
    {
        internal static Topic Record(Topic parent, string text)
        {
            // Matches by prefix, since topic texts carry more than the searched part, e.g.
            // "Customer 01: Rome"; First throws when no subtopic matches and takes the earliest
            // when several do.
            return parent.AllSubTopics.Cast<Topic>().First(t => t.Text.StartsWith(text));
        }

        internal static bool Edit(Topic topic, string property, object value)
        {
            // Returns the container's result, which the tests read as whether the edit was
            // accepted.
            return topic.DataContainer.EditCustomProperties(new Dictionary<string, object> { { property, value } });
        }

        [Fact]
        public void RefreshReadsTheRecordAgainAndAGoneRowMakesTheTopicOffline()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                TaskPaneTests.BrowseCustomers();
                TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem");
                Topic topic = Record(host.Map.CentralTopic, "Customer 01");

                TestDatabase.Execute("UPDATE dblinker_tests.customers SET city = 'Rome' WHERE id = 1");
                // The title follows the row: the new city appears in both the text and the city
                // property.
                topic.BusinessTopic.Refresh();
                Assert.Equal("Customer 01: Rome", topic.Text);
                Assert.Equal("Rome", topic.DataContainer.CustomProperties.GetCustomPropertyValue("city"));

                // A failed read shows the error and leaves the topic as it is.
                TestDatabase.Execute("RENAME TABLE dblinker_tests.customers TO dblinker_tests.gone");
                topic.BusinessTopic.Refresh();
                Assert.Contains("DialogError", host.Messages);
                Assert.Equal("Customer 01: Rome", topic.Text);
                TestDatabase.Execute("RENAME TABLE dblinker_tests.gone TO dblinker_tests.customers");

                TestDatabase.Execute("DELETE FROM dblinker_tests.customers WHERE id = 1");
                // With the row deleted, both the business type and the stored attribute switch to
                // the offline uri, and the control strips are removed.
                topic.BusinessTopic.Refresh();
                Assert.StartsWith(DatabaseLinker.UriBusinessTypeOffline, topic.BusinessTopic.BusinessTypeUri);
                Assert.StartsWith(DatabaseLinker.UriBusinessTypeOffline, Elnerex.Utility.GetAttributeValue(topic, DatabaseLinker.AttributeBusinessTypeUri));
                Assert.Empty(topic.ControlStripTypes);
            }
        }

        [Fact]
        public void AnEditIsWrittenBackOnlyForAKeyedLinkedRecordWithEditingAllowed()
        {
            TestDatabase.Create();
            TestDatabase.Execute("CREATE TABLE dblinker_tests.visits (id INT PRIMARY KEY, at TIME); INSERT INTO dblinker_tests.visits VALUES (1, '09:15:00')");
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                TaskPaneTests.BrowseCustomers();
                TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem");
                TaskPaneTests.SelectTable("notes");
                TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem");
                Topic customer = Record(host.Map.CentralTopic, "Customer 02");
                Topic note = Record(host.Map.CentralTopic, "a: x");

                Assert.True(Edit(customer, "city", "Lima"));
                Assert.Equal("Lima", TestDatabase.Scalar("SELECT city FROM dblinker_tests.customers WHERE id = 2"));
                Assert.False(Edit(note, "body", "z"));

                // A time column takes the time of day of the date the editor gives.
                TaskPaneTests.SelectTable("visits");
                TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem");
                Assert.True(Edit(Record(host.Map.CentralTopic, "09:15:00"), "at", new DateTime(2000, 1, 1, 14, 30, 5)));
                Assert.Equal(new TimeSpan(14, 30, 5), TestDatabase.Scalar("SELECT at FROM dblinker_tests.visits"));

                // Turning the AllowEditMbo key off refuses the edit; it is set back to 1 so the
                // later cases test other reasons.
                Elnerex.Utility.SetKey(DatabaseLinker.RegistryAllowEditMbo, 0, true);
                Assert.False(Edit(customer, "city", "Oslo"));
                Elnerex.Utility.SetKey(DatabaseLinker.RegistryAllowEditMbo, 1, true);

                Topic offline = Record(host.Map.CentralTopic, "Customer 03");
                host.Map.Selection.RemoveAll();
                host.Map.Selection.Add(offline);
                // Disconnect runs on the selected Customer 03 topic, which then refuses edits.
                Assert.True(Commands.GetCommand(DatabaseLinker.UriCommandDisconnect).Execute());
                Assert.False(Edit(offline, "city", "Oslo"));

                // A topic whose connection is gone may not be edited and is marked.
                Component.connections.Clear();
                Assert.False(Edit(customer, "city", "Oslo"));
                Assert.Equal(DatabaseLinker.UriBusinessTypeVariationNoConnection, customer.BusinessTopic.BusinessTypeVariationUri);
                // None of the refused edits reached the table: the city is still the Lima written
                // earlier.
                Assert.Equal("Lima", TestDatabase.Scalar("SELECT city FROM dblinker_tests.customers WHERE id = 2"));
            }
        }
    }
}
