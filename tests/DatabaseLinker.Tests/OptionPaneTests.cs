/*
 * Exercises the add-in's option pane, opened with ribbon group control 2. Accepting changed values
 * writes Settings.xml under the user folder, repages the task pane and shows its tab. A later host
 * started on the same folder reads those values back, while accepting unchanged values writes no
 * file. Deleting a connection removes its file and registry values and refreshes the option list,
 * the task pane combo box and the ribbon.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Xunit;
using Control = Elnerex.MindManager.Interop.Control;
using HostOptionPane = Elnerex.MindManager.Interop.OptionPane;

namespace DatabaseLinker.Tests
{
    public class OptionPaneTests
    {
        [Fact]
        public void ManageShowsTheOptionsAndAcceptSavesThemForTheTaskPaneAndTheNextStart()
        {
            TestDatabase.Create();
            string userFolder;
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                userFolder = host.UserFolder;
                // Before the change, the record count label is formatted from 1, 10 and 25; after
                // accepting 5 shown records it is formatted from 1, 5 and 25.
                Assert.Equal(string.Format(Properties.Resources.StringsRecordCount, 1, 10, 25), BrowseCustomers());

                HostOptionPane pane = Manage();
                Assert.True(pane.IsShown);
                Option<NumericUpDown>("numericUpDown_ShownRecords").Value = 5;
                Option<NumericUpDown>("numericUpDown_ShownRelations").Value = 3;
                Option<CheckBox>("checkBox_ShowTaskPaneTab").Checked = true;
                // Accept on the host pane saves the values and applies them to the open task pane,
                // as the next assertions check.
                pane.Accept();

                Settings settings = Settings.LoadSettings(Path.Combine(userFolder, "Database Linker", "Settings.xml"));
                Assert.Equal(new object[] { 5, 3, true }, new object[] { settings.CountShownRecords, settings.CountShownRelationObjects, settings.ShowTaskPaneTab });
                Assert.Equal(string.Format(Properties.Resources.StringsRecordCount, 1, 5, 25), TaskPaneTests.Control<Label>("label_ShownRecords").Text);
                // The task pane's private _results table holds only the five shown records.
                Assert.Equal(5, AddInHost.Get<System.Data.DataTable>(Component.taskPane, "_results").Rows.Count);
                Assert.True(host.Application.TaskPanes[1].TabVisible);
            }

            // The next start pages by the saved count and shows the saved values in the option pane.
            using (AddInHost host = new AddInHost(false, userFolder))
            {
                Assert.Equal(string.Format(Properties.Resources.StringsRecordCount, 1, 5, 25), BrowseCustomers());
                Manage();
                // After the restart, the option pane's properties hold the saved values.
                Assert.Equal(new object[] { 5, 3, true }, new object[] { Component.optionPane.ShownRecords, Component.optionPane.ShownRelations, Component.optionPane.ShowTaskPaneTab });
            }
        }

        [Fact]
        public void AcceptWithNothingChangedWritesNoSettingsFile()
        {
            using (AddInHost host = new AddInHost())
            {
                Manage().Accept();
                // No file is expected, because nothing was changed.
                Assert.False(File.Exists(Path.Combine(host.UserFolder, "Database Linker", "Settings.xml")));
            }
        }

        [Fact]
        public void DeleteRemovesTheConnectionsFileAndKeyAndRefreshesTheLists()
        {
            using (AddInHost host = new AddInHost(false, null, "Test", "Other"))
            {
                // A connection's file and registry values are keyed by the hash of its name.
                string key = Elnerex.Utility.CreateHash("Test");
                Manage();
                ListBox list = Option<ListBox>("listBox_Connections");
                list.SelectedItem = Component.connections.First(c => c.name == "Test");
                AddInHost.Call(Component.optionPane, "button_Delete_Click", null, EventArgs.Empty);

                Assert.False(File.Exists(Path.Combine(host.UserFolder, "Database Linker", "Connections", key + ".dlconnection")));
                Assert.Null(Elnerex.Utility.LoadFromReg(key, DatabaseLinker.RegistryUsername));
                Assert.DoesNotContain(Component.connections, c => c.name == "Test");
                Assert.Equal(Component.connections, list.Items.Cast<Connection>());
                Assert.Equal(Component.connections, TaskPaneTests.Control<ComboBox>("comboBox_Connection").Items.Cast<Connection>());
                // The ribbon captions are sorted here while Component.connections is not, so this
                // holds only if the connections are in name order.
                Assert.Equal(Component.connections.Select(c => c.name), AddInHost.RibbonGroup[4].Controls.Cast<Control>().Select(c => c.Caption).OrderBy(c => c));
            }
        }

        /// <summary>Clicks the ribbon's manage button; returns the host's option pane.</summary>
        private static HostOptionPane Manage()
        {
            // Single throws unless exactly one option pane is registered with the application.
            Assert.True(AddInHost.RibbonGroup[2].Command.Execute());
            return Component.application.OptionPanes.Cast<HostOptionPane>().Single();
        }

        /// <summary>
        /// Reads a named control of the add-in's option pane.
        /// </summary>
        private static T Option<T>(string name)
        {
            return AddInHost.Get<T>(Component.optionPane, name);
        }

        /// <summary>Picks the test connection and its customers table in the task pane; returns the record count label.</summary>
        private static string BrowseCustomers()
        {
            // Returns the label so callers can compare the paging counts.
            TaskPaneTests.BrowseCustomers();
            return TaskPaneTests.Control<Label>("label_ShownRecords").Text;
        }
    }
}
