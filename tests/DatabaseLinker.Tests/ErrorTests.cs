/*
 * Checks that a failure while opening a connection from the task pane is shown to the user and
 * leaves the table list empty. The selection is committed by calling the combo box's handler.
 * AddInHost.WaitFor then waits for the error and for the connection box to be enabled again before
 * anything is asserted.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DatabaseLinker.Tests
{
    public class ErrorTests
    {
        [Fact]
        public void AWrongPasswordWhileBrowsingShowsTheErrorDialogAndItsDetails()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                DialogError error = null;
                string details = null;
                host.OnDialog = form =>
                {
                    // When the details dialog opens, the ?? keeps the earlier error dialog instead
                    // of replacing it with null.
                    error = form as DialogError ?? error;
                    if (form is DialogErrorDetails) details = AddInHost.Get<TextBox>(form, "textBox1").Text;
                };
                // Overwrites the stored password of "Test", whose registry key is the hash of its
                // name, before browsing.
                Elnerex.Utility.SaveInReg(Elnerex.Utility.CreateHash("Test"), DatabaseLinker.RegistryPassword, "wrong");
                ComboBox connections = AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Connection");
                connections.SelectedItem = Component.connections.First(c => c.name == "Test");
                AddInHost.Call(Component.taskPane, "comboBox_Connection_SelectionChangeCommitted", connections, EventArgs.Empty);
                AddInHost.WaitFor(() => error != null && connections.Enabled);

                Assert.Equal(Properties.Resources.ErrorDatabaseConnection, AddInHost.Get<Label>(error, "label_Message").Text);
                Assert.Empty(AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Table").Items);
                AddInHost.Call(error, "button_Details_Click", null, EventArgs.Empty);
                Assert.Contains("DialogErrorDetails", host.Messages);
                // The details text holds Message, ErrorCode and StackTrace sections separated by
                // blank lines.
                Assert.StartsWith("Message:\r\nAccess denied for user 'dblinker'", details);
                Assert.Contains("\r\n\r\nErrorCode:\r\n", details);
                Assert.Contains("\r\n\r\nStackTrace:\r\n  at ", details);
            }
        }

        [Fact]
        public void AConnectionWhoseProviderFailsShowsTheErrorAndLeavesNoTables()
        {
            using (AddInHost host = new AddInHost())
            {
                ComboBox connections = AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Connection");
                // The default connection is the only one here, and Single checks that.
                connections.SelectedItem = Component.connections.Single();
                // Counted beforehand, so WaitFor waits for a new message rather than one shown at
                // startup.
                int shown = host.Messages.Count;
                AddInHost.Call(Component.taskPane, "comboBox_Connection_SelectionChangeCommitted", connections, EventArgs.Empty);
                AddInHost.WaitFor(() => host.Messages.Count > shown && connections.Enabled);
                Assert.Contains("DataLayer.Open", host.Messages.Last());

                Assert.Empty(AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Table").Items);
            }
        }
    }
}
