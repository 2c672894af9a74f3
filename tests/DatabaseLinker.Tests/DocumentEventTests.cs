/*
 * Checks how the add-in treats topics linked to database records in three cases: a saved map is
 * opened, a linked topic is pasted, or a topic of a map opened from file is changed. Each test
 * first adds the customers records to a map with the TaskPaneTests helpers, under the saved
 * connection "Test". Removing that connection from Component.connections then shows the
 * NoConnection marking.
 */
using System.IO;
using System.Linq;
using Elnerex.MindManager.Interop;
using Xunit;

namespace DatabaseLinker.Tests
{
    public class DocumentEventTests
    {
        [Fact]
        public void AnOpenedMapGetsTheBusinessTypesOfItsTopicsOrTheNoConnectionMark()
        {
            TestDatabase.Create();
            string file, userFolder, type;
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                userFolder = host.UserFolder;
                TaskPaneTests.BrowseCustomers();
                TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem", 0);
                type = host.Map.CentralTopic.AllSubTopics[1].BusinessTopic.BusinessTypeUri;
                file = Path.Combine(userFolder, "records.mmap");
                host.Map.SaveAs(file, false);
            }

            // The second host reuses the first one's user folder, so it starts with the saved
            // "Test" connection but without the records' business type, as the next assertion
            // checks.
            using (AddInHost host = new AddInHost(false, userFolder))
            {
                Assert.DoesNotContain(host.Application.BusinessTypeRegistry.Cast<Elnerex.MindManager.Interop.BusinessType>(), t => t.Uri == type);
                Topic topic = host.Application.AllDocuments.Open(file).CentralTopic.AllSubTopics[1];
                Assert.Contains(host.Application.BusinessTypeRegistry.Cast<Elnerex.MindManager.Interop.BusinessType>(), t => t.Uri == type);
                Assert.Equal(3, topic.DataContainer.CustomProperties.CustomPropertyCollection.Count);
                Assert.Equal(string.Empty, topic.BusinessTopic.BusinessTypeVariationUri);

                // The connection is removed only from memory; opening the file again then gives
                // the topic the NoConnection variation instead of an empty one.
                Component.connections.RemoveAll(c => c.name == "Test");
                topic = host.Application.AllDocuments.Open(file).CentralTopic.AllSubTopics[1];
                Assert.Equal(DatabaseLinker.UriBusinessTypeVariationNoConnection, topic.BusinessTopic.BusinessTypeVariationUri);
            }
        }

        [Fact]
        public void APastedLinkedTopicGetsItsBusinessType()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                TaskPaneTests.BrowseCustomers();
                TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem", 0);
                // With the connection gone, the pasted copy gets the NoConnection variation too.
                Component.connections.RemoveAll(c => c.name == "Test");
                Topic copy = host.Map.CentralTopic.Paste(host.Map.CentralTopic.AllSubTopics[1]);
                Assert.Equal(DatabaseLinker.UriBusinessTypeVariationNoConnection, copy.BusinessTopic.BusinessTypeVariationUri);
            }
        }

        [Fact]
        public void AModifiedTopicOfAnExternalMapThatLostItsTypeLosesItsLink()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                TaskPaneTests.BrowseCustomers();
                TaskPaneTests.AddToMap("allCentralTopicToolStripMenuItem", 0);
                string file = Path.Combine(host.UserFolder, "external.mmap");
                host.Map.SaveAs(file, false);

                Topic topic = host.Application.AllDocuments.Open(file, true).CentralTopic.AllSubTopics[1];
                // Clearing the business type and then changing the text strips the DatabaseLinker
                // attributes and the control strips from the topic.
                topic.BusinessTopic.BusinessTypeUri = string.Empty;
                topic.Text = "Renamed";
                Assert.False(topic.ContainsAttributesNamespace(DatabaseLinker.Uri));
                Assert.Empty(topic.ControlStripTypes);
            }
        }
    }
}
