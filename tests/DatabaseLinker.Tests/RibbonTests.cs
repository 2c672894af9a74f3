/*
 * Checks the add-in's ribbon group of five controls. Control 0 shows the task pane, 1 toggles it
 * and reports it checked while visible, and 2 shows the option pane. Control 3 opens
 * DialogConnections, and 4 holds one control per connection.
 */
using System.Linq;
using Elnerex.MindManager.Interop;
using Xunit;

namespace DatabaseLinker.Tests
{
    public class RibbonTests
    {
        [Fact]
        public void RibbonBrowsesManagesAddsAndConfiguresEachConnection()
        {
            using (AddInHost host = new AddInHost(false, null, "Test", "Second"))
            {
                Controls databases = AddInHost.RibbonGroup;
                Assert.Equal(5, databases.Count);
                // Sorted, since the order of the connection controls isn't asserted.
                Assert.Equal(new[] { Properties.Resources.StringsDefaultSampleDatabaseName, "Second", "Test" }, databases[4].Controls.Cast<Control>().Select(c => c.Command.Caption).OrderBy(c => c));

                Elnerex.MindManager.Interop.TaskPane pane = host.Application.TaskPanes[1];
                bool isChecked;
                Assert.True(databases[0].Command.Execute());
                Assert.True(pane.Visible);
                // QueryState succeeds and reports checked while the pane is visible.
                Assert.True(databases[1].Command.QueryState(out isChecked) && isChecked);
                databases[1].Command.Execute();
                Assert.False(pane.Visible);
                databases[1].Command.QueryState(out isChecked);
                Assert.False(isChecked);

                databases[2].Command.Execute();
                Assert.True(host.Application.OptionPanes.Cast<Elnerex.MindManager.Interop.OptionPane>().Single().IsShown);
                databases[3].Command.Execute();
                Assert.Contains("DialogConnections", host.Messages);
            }
        }
    }
}
