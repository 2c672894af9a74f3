/*
 * Drives the add-in's task pane through an AddInHost test harness and checks what the grid,
 * labels, menus and mind map show in response. The static helpers read pane members by name and
 * invoke their event handlers directly with the arguments a real event would pass. Most tests
 * rebuild the test database first, open a host on the "Test" connection, browse the customers
 * table and then act on the grid. Topics reach the map either through the pane's add menu items or
 * through the drag-and-drop text and transaction calls, invoked in that order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Xunit;

namespace DatabaseLinker.Tests
{
    public class TaskPaneTests
    {
        /// <summary>
        /// Fetches a member of the task pane by the name passed in, cast to T; it is used for
        /// controls, timers, counters and lists alike.
        /// </summary>
        internal static T Control<T>(string name)
        {
            return AddInHost.Get<T>(Component.taskPane, name);
        }

        internal static void Click(string handler, object sender = null)
        {
            AddInHost.Call(Component.taskPane, handler, sender, EventArgs.Empty);
        }

        /// <summary>
        /// First throws if no connection of that name is listed. Waiting until the table combo is
        /// enabled keeps the next SelectTable from running before the tables have loaded.
        /// </summary>
        internal static void SelectConnection(string name)
        {
            ComboBox connections = Control<ComboBox>("comboBox_Connection");
            connections.SelectedItem = connections.Items.Cast<Connection>().First(c => c.name == name);
            Click("comboBox_Connection_SelectionChangeCommitted", connections);
            AddInHost.WaitFor(() => Control<ComboBox>("comboBox_Table").Enabled);
        }

        internal static void SelectTable(string name)
        {
            ComboBox tables = Control<ComboBox>("comboBox_Table");
            // Tables are matched by their ToString text, since the combo's items are not typed
            // here.
            tables.SelectedItem = tables.Items.Cast<object>().First(t => t.ToString() == name);
            Click("comboBox_Table_SelectionChangeCommitted", tables);
        }

        internal static void Type(string textBox, string text)
        {
            // The enter handler runs before the text is set, as focusing the box would. Setting
            // Text then raises TextChanged, which is what the filter test relies on to narrow the
            // grid without a button click.
            TextBox box = Control<TextBox>(textBox);
            Click("textBox_Enter", box);
            box.Text = text;
        }

        /// <summary>Selects the grid rows and adds them under the topic by the menu item given.</summary>
        internal static void AddToMap(string menuItem, params int[] rows)
        {
            // Clearing the selection first makes the given rows the only ones selected. With no
            // rows passed, nothing is selected, which the "all" menu items do not need.
            DataGridView grid = Control<DataGridView>("dataGridView_Results");
            grid.ClearSelection();
            foreach (int row in rows)
            {
                grid.Rows[row].Selected = true;
            }
            ToolStripMenuItem item = Control<ToolStripMenuItem>(menuItem);
            AddInHost.Call(Component.taskPane, Handler(menuItem), item, EventArgs.Empty);
        }

        private static string Handler(string menuItem)
        {
            // "NewMap" is tested before "Central", and any other name falls through to the
            // current-topic handler. For example, "allNewMapToolStripMenuItem" maps to
            // newMapToolStripMenuItem_Click, while "selectionCurrentTopicToolStripMenuItem" maps
            // to currentTopicToolStripMenuItem_Click.
            return menuItem.Contains("NewMap") ? "newMapToolStripMenuItem_Click" : menuItem.Contains("Central") ? "centralTopicToolStripMenuItem_Click" : "currentTopicToolStripMenuItem_Click";
        }

        /// <summary>Browses the customers table of the test connection in the task pane.</summary>
        internal static void BrowseCustomers()
        {
            SelectConnection("Test");
            SelectTable("customers");
        }

        private static string[] VisibleColumns()
        {
            return Control<DataGridView>("dataGridView_Results").Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.Name).ToArray();
        }

        private static string[] Cells(int column)
        {
            // Reads the display text of one column in every grid row. Column 1 holds the customer
            // name in these tests, so every cell there must have a value.
            return Control<DataGridView>("dataGridView_Results").Rows.Cast<DataGridViewRow>().Select(r => r.Cells[column].Value.ToString()).ToArray();
        }

        private static string Label()
        {
            return Control<Label>("label_ShownRecords").Text;
        }

        [Fact]
        public void BrowseListsTablesAndPagesThroughRecords()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                // The expected table list below does not include "orders", so adding it to this
                // collection does not feed the table combo.
                AddInHost.TestConnection.Tables.Add("orders");
                SelectConnection("Test");
                Assert.Equal(new[] { "customers", "notes", "remarks" }, Control<ComboBox>("comboBox_Table").Items.Cast<object>().Select(t => t.ToString()).OrderBy(t => t));

                SelectTable("customers");
                Assert.Equal(new[] { "name", "city" }, VisibleColumns());
                // Twenty-five customers at ten per page give "1 to 10", then "11 to 20", then "21
                // to 25". On the last page the Next button is disabled.
                Assert.Equal("1 to 10 of 25", Label());
                Assert.Equal("Customer 01", Cells(1)[0]);

                Click("button_Next_Click");
                Assert.Equal("11 to 20 of 25", Label());
                Assert.Equal("Customer 11", Cells(1)[0]);
                Click("button_Next_Click");
                Assert.Equal("21 to 25 of 25", Label());
                Assert.False(Control<Button>("button_Next").Enabled);

                // Hovering the disabled button counts each tick of its tooltip once, however often the mouse moves.
                Point point = Control<Button>("button_Next").Location + new Size(2, 2);
                for (int i = 0; i < 3; i++)
                {
                    AddInHost.Call(Component.taskPane, "panel1_MouseMove", null, new MouseEventArgs(MouseButtons.None, 0, point.X, point.Y, 0));
                }
                // Three moves followed by one forced tick must leave the counter at 1.
                AddInHost.Call(Control<System.Windows.Forms.Timer>("_toolTipTimer"), "OnTick", EventArgs.Empty);
                Assert.Equal(1, Control<int>("_tickCount"));
                Click("button_Previews_Click");
                Assert.Equal("11 to 20 of 25", Label());
                Assert.True(Control<Button>("button_Previous").Enabled);
            }
        }

        [Fact]
        public void SearchNarrowsOnTheServerAndFilterNarrowsInTheGrid()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                BrowseCustomers();
                // A search from a later page starts again at page 1.
                Click("button_Next_Click");
                // Of Customer 01 to 25, only Customer 10 to 19 contain "Customer 1". That gives 10
                // rows, shown from page 1 even though the previous page was 11 to 20.
                Type("textBox_Query", "Customer 1");
                Click("button_RunQuery_Click");
                Assert.Equal("1 to 10 of 10", Label());

                Type("textBox_Filter", "oslo 2");
                // The filter works on the ten rows already fetched. "oslo 2" leaves only Customer
                // 12, "oslo nothing" leaves none, and clearing the filter brings back all ten.
                Assert.Equal(new[] { "Customer 12" }, Cells(1));
                Type("textBox_Filter", "oslo nothing");
                Assert.Empty(Cells(1));
                Click("button_ClearFilter_Click");
                Assert.Equal(10, Cells(1).Length);
            }
        }

        [Fact]
        public void ColumnsMenuShowsAndHidesColumnsButKeepsTheLastOne()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                BrowseCustomers();
                ContextMenuStrip menu = Control<ContextMenuStrip>("contextMenuStrip2");
                Dictionary<string, ToolStripMenuItem> items = menu.Items.Cast<ToolStripMenuItem>().ToDictionary(i => i.Name);
                // The menu lists every column, including age, which starts hidden.
                Assert.Equal(new[] { "name", "city", "age" }, items.Keys);

                Click("item_Click", items["age"]);
                Click("item_Click", items["name"]);
                Click("item_Click", items["city"]);
                // Showing age and then hiding name and city leaves age as the only visible column.
                // Opening the menu afterwards disables the age item, so the last visible column
                // cannot be hidden.
                Assert.Equal(new[] { "age" }, VisibleColumns());
                Click("button_Columns_Click");
                Assert.False(items["age"].Enabled);
                menu.Close();
            }
        }

        [Fact]
        public void ABlobColumnStaysHiddenWhileItsTablePagesAndGoesOnTheMap()
        {
            TestDatabase.Create();
            // The photos table copies each customer's id and name, so it pages the same 25 rows
            // with an unreadable BLOB column beside a text caption.
            TestDatabase.Execute("CREATE TABLE dblinker_tests.photos (id INT PRIMARY KEY, picture BLOB, caption VARCHAR(40));" +
                "INSERT INTO dblinker_tests.photos SELECT id, UNHEX('FF'), name FROM dblinker_tests.customers");
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                SelectConnection("Test");
                SelectTable("photos");
                // Neither the id nor the picture is shown or offered in the columns menu; only the
                // caption is.
                Assert.Equal(new[] { "caption" }, VisibleColumns());
                Assert.Equal(new[] { "caption" }, Control<ContextMenuStrip>("contextMenuStrip2").Items.Cast<ToolStripItem>().Select(i => i.Name));
                Click("button_Next_Click");
                Assert.Equal("11 to 20 of 25", Label());

                // The "all" item adds the second page's rows, so Customer 11 shows that paging
                // works with the blob column in the table.
                AddToMap("allCentralTopicToolStripMenuItem");
                Assert.Equal("Customer 11", host.Map.CentralTopic.AllSubTopics[1].Text);
            }
        }

        [Fact]
        public void RecordsGoUnderTheCurrentTopicTheCentralTopicOrANewMap()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                BrowseCustomers();
                Topic current = host.Map.CentralTopic.AddSubTopic("Here");
                host.Map.Selection.Add(current);

                AddToMap("selectionCurrentTopicToolStripMenuItem", 0, 1);
                Topic[] added = current.AllSubTopics.Cast<Topic>().OrderBy(t => t.Text).ToArray();
                // Topic text is the name followed by the city. The row's values are stored as
                // custom properties, with age kept as the number 22.
                Assert.Equal(new[] { "Customer 01: Bergen", "Customer 02: Paris" }, added.Select(t => t.Text));
                Assert.Equal("Paris", added[1].DataContainer.CustomProperties.GetCustomPropertyValue("city"));
                Assert.Equal(22, added[1].DataContainer.CustomProperties.GetCustomPropertyValue("age"));
                Assert.Equal("customers", Elnerex.Utility.GetAttributeValue(added[0], DatabaseLinker.AttributeTable));
                Assert.StartsWith(DatabaseLinker.UriBusinessTypeIdentifier, added[0].BusinessTopic.BusinessTypeUri);
                // After the add, the new topics replace "Here" as the map selection.
                Assert.Equal(added, host.Map.Selection.Cast<Topic>().OrderBy(t => t.Text));

                AddToMap("allCentralTopicToolStripMenuItem");
                // The central topic holds "Here" plus the ten rows of the current page, which
                // gives 11.
                Assert.Equal(11, host.Map.CentralTopic.AllSubTopics.Count);

                Document map = host.Map;
                AddToMap("allNewMapToolStripMenuItem");
                // The new-map item opens a fresh document, so host.Map changes and holds just the
                // ten page rows.
                Assert.NotSame(map, host.Map);
                Assert.Equal(10, host.Map.CentralTopic.AllSubTopics.Count);
            }
        }

        [Fact]
        public void DraggedRowsLinkTheTopicsTheDropMade()
        {
            TestDatabase.Create();
            using (AddInHost host = new AddInHost(false, null, "Test"))
            {
                BrowseCustomers();
                DataGridView grid = Control<DataGridView>("dataGridView_Results");
                List<DataGridViewRow> dragged = Control<List<DataGridViewRow>>("selectedRows");
                // Rows are queued in the order 3 then 2, and the dropped topics keep that order
                // rather than the grid's.
                dragged.Add(grid.Rows[3]);
                dragged.Add(grid.Rows[2]);

                // The pane's drag object is dropped onto the map as text, and only then does the
                // transaction call turn the dropped topics into linked records.
                host.Map.DropText((string)AddInHost.Call(Component.taskPane, "DragAndDropObject"));
                AddInHost.Call(Component.taskPane, "DragAndDropTransaction");

                Topic[] dropped = host.Map.CentralTopic.AllSubTopics.Cast<Topic>().ToArray();
                Assert.Equal(new[] { "Customer 04: Bergen", "Customer 03: Oslo" }, dropped.Select(t => t.Text));
                // Each dropped topic carries all three customer columns as custom properties.
                Assert.All(dropped, t => Assert.Equal(3, t.DataContainer.CustomProperties.CustomPropertyCollection.Count));
            }
        }

        [Fact]
        public void AnExpiredTrialLeavesTheConnectionListDisabled()
        {
            // The first constructor argument is true here, which this test treats as an expired
            // trial. No test database is created, since the pane never gets to use a connection.
            using (AddInHost host = new AddInHost(true, null, "Test"))
            {
                Assert.False(Control<ComboBox>("comboBox_Connection").Enabled);
                Assert.False(Control<Button>("button_AddConnection").Enabled);
            }
        }
    }
}
