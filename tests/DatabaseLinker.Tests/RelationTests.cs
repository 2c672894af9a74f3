/*
 * Tests relation topics. A relation added to the test connection becomes a command that, run on a
 * linked customer topic, adds a topic listing the related rows. Refresh then marks each row as
 * read, out of date or orphan. Orders added from the task pane get a potential-relation control
 * strip only under a customer they don't belong to. Both tests add relations with Relate before
 * browsing, and FollowRelation selects the customer before running the command.
 */
using System.Linq;
using Elnerex.MindManager.Interop;
using Xunit;

namespace DatabaseLinker.Tests
{
    public class RelationTests
    {
        private static Relation Relate(string foreignTable)
        {
            // The uri is the hash of the foreign table, so each table gets its own command; the
            // name is the prefix FollowRelation later looks up under the customer.
            Relation relation = new Relation { uri = Elnerex.Utility.CreateHash(foreignTable), relationName = "Customer's " + foreignTable, primaryTable = "customers", primaryKey = "id", foreignTable = foreignTable, foreignKey = "customer_id" };
            AddInHost.TestConnection.Relations.Add(relation);
            return relation;
        }

        /// <summary>Runs the relation's command on the customer's topic and returns the relation topic.</summary>
        private static Topic FollowRelation(AddInHost host, Topic customer, Relation relation)
        {
            host.Map.Selection.RemoveAll();
            host.Map.Selection.Add(customer);
            // The command name joins UriCommandRelation, this connection key and the relation uri
            // with dots.
            string key = AddInHost.TestConnection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty);
            Assert.True(Commands.GetCommand(DatabaseLinker.UriCommandRelation + "." + key + "." + relation.uri).Execute());
            // The relation topic is found under the customer by the relation's name prefix.
            return LinkedTopicTests.Record(customer, relation.relationName);
        }

        private static string Variation(Topic relationTopic, string text)
        {
            return LinkedTopicTests.Record(relationTopic, text).BusinessTopic.BusinessTypeVariationUri;
        }

        [Fact]
        public void ARelationTopicListsTheRelatedRowsAndMarksNewReadOutOfDateAndOrphan()
        {
            TestDatabase.Create();
            // tags has one non-key column, and links has none, since both of its columns form the
            // key.
            TestDatabase.Execute("CREATE TABLE dblinker_tests.tags (id INT PRIMARY KEY, customer_id INT); INSERT INTO dblinker_tests.tags VALUES (1, 1);" +
                "CREATE TABLE dblinker_tests.links (customer_id INT, other INT, PRIMARY KEY (customer_id, other)); INSERT INTO dblinker_tests.links VALUES (1, 5)");
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                Relation relation = Relate("orders");
                Relation tags = Relate("tags");
                Relation links = Relate("links");
                TaskPaneTests.BrowseCustomers();
                TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem");
                Topic customer = LinkedTopicTests.Record(host.Map.CentralTopic, "Customer 01");

                // Rows of fewer non-key columns than a title takes: the one there is basic, or none.
                Topic tag = FollowRelation(host, customer, tags).AllSubTopics[1];
                Assert.Equal(new[] { "customer_id" }, tag.DataContainer.CustomProperties.CustomPropertyCollection.Cast<CustomProperty>().Where(p => p.Basic).Select(p => p.Uri));
                Assert.Equal(string.Empty, FollowRelation(host, customer, links).AllSubTopics[1].Text);

                Topic relationTopic = FollowRelation(host, customer, relation);
                // The three orders of customer 1 first appear as new rows.
                Assert.Equal(new[] { "1 Item 1", "1 Item 2", "1 Item 3" }, relationTopic.AllSubTopics.Cast<Topic>().Select(t => t.Text));
                Assert.Equal(DatabaseLinker.UriBusinessTypeVariationNew, Variation(relationTopic, "1 Item 1"));
                Assert.Contains(DatabaseLinker.UriControlStripRelationStrong, LinkedTopicTests.Record(relationTopic, "1 Item 1").ControlStripTypes);

                // After this, order 1 is unchanged, order 2 changed and order 3 deleted, which
                // gives Read, OutOfDate and Orphan after Refresh.
                TestDatabase.Execute("UPDATE dblinker_tests.orders SET customer_id = 1, item = 'Changed' WHERE id = 2; DELETE FROM dblinker_tests.orders WHERE id = 3");
                relationTopic.BusinessTopic.Refresh();
                Assert.Equal(DatabaseLinker.UriBusinessTypeVariationRead, Variation(relationTopic, "1 Item 1"));
                Assert.Equal(DatabaseLinker.UriBusinessTypeVariationOutOfDate, Variation(relationTopic, "1 Item 2"));
                Assert.Equal(DatabaseLinker.UriBusinessTypeVariationOrphan, Variation(relationTopic, "1 Item 3"));

                // An order under a customer it does not belong to is a potential relation, under no record none.
                TaskPaneTests.SelectTable("orders");
                host.Map.Selection.RemoveAll();
                host.Map.Selection.Add(LinkedTopicTests.Record(host.Map.CentralTopic, "Customer 02"));
                // The first add goes under the selected Customer 02 topic, the second under the
                // central topic.
                TaskPaneTests.AddToMap("selectionCurrentTopicToolStripMenuItem", 0);
                TaskPaneTests.AddToMap("selectionCentralTopicToolStripMenuItem", 0);
                Assert.Equal(new[] { DatabaseLinker.UriControlStripRelationPotential }, LinkedTopicTests.Record(host.Map.CentralTopic, "Customer 02").AllSubTopics[1].ControlStripTypes);
                Assert.Empty(LinkedTopicTests.Record(host.Map.CentralTopic, "1: Item 1").ControlStripTypes);
            }
        }

        [Fact]
        public void RelatedRowsWithoutAKeyAreCountedOnceAndTheSearchFiltersThem()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                Relation relation = Relate("remarks");
                TaskPaneTests.BrowseCustomers();
                TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem");
                Topic relationTopic = FollowRelation(host, LinkedTopicTests.Record(host.Map.CentralTopic, "Customer 01"), relation);
                // remarks rows have no key; the expected texts show two equal x rows merged into
                // one topic with the count in parentheses.
                Assert.Equal(new[] { "1 x (2)", "1 y" }, relationTopic.AllSubTopics.Cast<Topic>().Select(t => t.Text));

                // Setting the search attribute to y keeps the y row Read and turns the
                // filtered-out x row Orphan.
                Assert.True(LinkedTopicTests.Edit(relationTopic, DatabaseLinker.AttributeSearch, "y"));
                Assert.Equal(DatabaseLinker.UriBusinessTypeVariationRead, Variation(relationTopic, "1 y"));
                Assert.Equal("1 y", LinkedTopicTests.Record(relationTopic, "1 y").Text);
                Assert.Equal(DatabaseLinker.UriBusinessTypeVariationOrphan, Variation(relationTopic, "1 x"));
            }
        }
    }
}
