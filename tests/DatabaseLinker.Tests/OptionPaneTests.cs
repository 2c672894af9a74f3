using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Microsoft.Win32;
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
                ComboBox tables = Pane<ComboBox>("comboBox_Table");
                SelectConnection("Test");
                tables.SelectedItem = "customers";
                AddInHost.Call(Component.taskPane, "comboBox_Table_SelectionChangeCommitted", tables, EventArgs.Empty);
                Assert.Equal(string.Format(Properties.Resources.StringsRecordCount, 1, 10, 25), Pane<Label>("label_ShownRecords").Text);

                HostOptionPane pane = Manage();
                Assert.True(pane.IsShown);
                Option<NumericUpDown>("numericUpDown_ShownRecords").Value = 5;
                Option<NumericUpDown>("numericUpDown_ShownRelations").Value = 3;
                Option<CheckBox>("checkBox_ShowTaskPaneTab").Checked = true;
                pane.Accept();

                Settings settings = Settings.LoadSettings(Path.Combine(userFolder, "Database Linker", "Settings.xml"));
                Assert.Equal(new object[] { 5, 3, true }, new object[] { settings.CountShownRecords, settings.CountShownRelationObjects, settings.ShowTaskPaneTab });
                Assert.Equal(string.Format(Properties.Resources.StringsRecordCount, 1, 5, 25), Pane<Label>("label_ShownRecords").Text);
                Assert.Equal(5, AddInHost.Get<System.Data.DataTable>(Component.taskPane, "_results").Rows.Count);
                Assert.True(host.Application.TaskPanes[1].TabVisible);
            }

            // The next start shows the saved values in the option pane.
            using (AddInHost host = new AddInHost(false, userFolder))
            {
                Manage();
                Assert.Equal(new object[] { 5m, 3m, true }, new object[] { Option<NumericUpDown>("numericUpDown_ShownRecords").Value, Option<NumericUpDown>("numericUpDown_ShownRelations").Value, Option<CheckBox>("checkBox_ShowTaskPaneTab").Checked });
            }
        }

        [Fact]
        public void AcceptWithNothingChangedWritesNoSettingsFile()
        {
            using (AddInHost host = new AddInHost())
            {
                Manage().Accept();
                Assert.False(File.Exists(Path.Combine(host.UserFolder, "Database Linker", "Settings.xml")));
            }
        }

        [Fact]
        public void DeleteRemovesTheConnectionsFileAndKeyAndRefreshesTheLists()
        {
            using (AddInHost host = new AddInHost(false, null, "Test", "Other"))
            {
                string key = Elnerex.Utility.CreateHash("Test");
                Manage();
                ListBox list = Option<ListBox>("listBox_Connections");
                list.SelectedItem = Component.connections.First(c => c.name == "Test");
                AddInHost.Call(Component.optionPane, "button_Delete_Click", null, EventArgs.Empty);

                Assert.False(File.Exists(Path.Combine(host.UserFolder, "Database Linker", "Connections", key + ".dlconnection")));
                Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\Elnerex\MindManager\9\AddIns\Elnerex.DatabaseLinker.AddIn.2\Connections\" + key));
                Assert.DoesNotContain(Component.connections, c => c.name == "Test");
                Assert.Equal(Component.connections, list.Items.Cast<Connection>());
                Assert.Equal(Component.connections, Pane<ComboBox>("comboBox_Connection").Items.Cast<Connection>());
                RibbonGroup tools = host.Application.Ribbon.Tabs.Cast<ribbonTab>().First().Groups[Ribbon.InsertTabToolsGroupUri];
                Assert.Equal(Component.connections.Select(c => c.name), tools.Controls.Cast<Control>().Last().Controls[4].Controls.Cast<Control>().Select(c => c.Caption).OrderBy(c => c));
            }
        }

        /// <summary>Clicks the ribbon's manage button (slot 2 of the add-in's group); returns the host's option pane.</summary>
        private static HostOptionPane Manage()
        {
            RibbonGroup tools = Component.application.Ribbon.Tabs.Cast<ribbonTab>().First().Groups[Ribbon.InsertTabToolsGroupUri];
            Assert.True(tools.Controls.Cast<Control>().Last().Controls[2].Command.Execute());
            return Component.application.OptionPanes.Cast<HostOptionPane>().Single();
        }

        private static T Option<T>(string name)
        {
            return AddInHost.Get<T>(Component.optionPane, name);
        }

        private static T Pane<T>(string name)
        {
            return AddInHost.Get<T>(Component.taskPane, name);
        }

        private static void SelectConnection(string name)
        {
            ComboBox connections = Pane<ComboBox>("comboBox_Connection");
            connections.SelectedItem = Component.connections.First(c => c.name == name);
            AddInHost.Call(Component.taskPane, "comboBox_Connection_SelectionChangeCommitted", connections, EventArgs.Empty);
            AddInHost.WaitFor(() => Pane<ComboBox>("comboBox_Table").Enabled);
        }
    }
}
