using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace DatabaseLinker.Tests
{
    public class ErrorTests
    {
        [Fact]
        public void DatabaseErrorsWhileBrowsingShowTheErrorDialogAndItsDetails()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                List<string> messages = new List<string>();
                DialogError error = null;
                string details = null;
                host.OnDialog = form =>
                {
                    if (form is DialogError)
                    {
                        error = (DialogError)form;
                        messages.Add(AddInHost.Get<Label>(form, "label_Message").Text);
                    }
                    if (form is DialogErrorDetails) details = AddInHost.Get<TextBox>(form, "textBox1").Text;
                };
                ComboBox connections = AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Connection");
                ComboBox tables = AddInHost.Get<ComboBox>(Component.taskPane, "comboBox_Table");

                // A table dropped after it was listed fails its query.
                connections.SelectedItem = Component.connections.First(c => c.name == "Test");
                AddInHost.Call(Component.taskPane, "comboBox_Connection_SelectionChangeCommitted", connections, EventArgs.Empty);
                AddInHost.WaitFor(() => tables.Enabled);
                TestDatabase.Execute("DROP TABLE dblinker_tests.orders");
                tables.SelectedItem = "orders";
                AddInHost.Call(Component.taskPane, "comboBox_Table_SelectionChangeCommitted", tables, EventArgs.Empty);
                Assert.Equal(new[] { Properties.Resources.ErrorDatabaseQuery }, messages);
                Assert.Null(AddInHost.Get<DataGridView>(Component.taskPane, "dataGridView_Results").DataSource);

                // A wrong password fails the connection; the details name the server's error.
                Elnerex.Utility.SaveInReg(Elnerex.Utility.CreateHash("Test"), DatabaseLinker.RegistryPassword, "wrong");
                AddInHost.Call(Component.taskPane, "comboBox_Connection_SelectionChangeCommitted", connections, EventArgs.Empty);
                AddInHost.WaitFor(() => messages.Count == 2 && connections.Enabled);
                Assert.Equal(Properties.Resources.ErrorDatabaseConnection, messages[1]);
                Assert.Empty(tables.Items);
                AddInHost.Call(error, "button_Details_Click", null, EventArgs.Empty);
                Assert.Contains("DialogErrorDetails", host.Messages);
                Assert.StartsWith("Message:\r\nAccess denied for user 'dblinker'", details);
                Assert.Contains("\r\n\r\nErrorCode:\r\n", details);
                Assert.Contains("\r\n\r\nStackTrace:\r\n  at ", details);
            }
        }
    }
}
