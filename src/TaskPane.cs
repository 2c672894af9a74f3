/*
 * Implements a docked pane where the user picks a stored database connection and one of its
 * tables, pages through and searches its rows in a grid, narrows the shown page with a word
 * filter, and turns rows into map topics. Choosing a connection starts a thread that loads the
 * table names back on the UI thread. Choosing a table, running a query or paging rebuilds _results
 * through DataLayer.Search, then re-derives column visibility, the record label and the column
 * menu. Rows reach the map from the add-to-map menu or by dragging. Both paths copy the chosen
 * rows into _current before a document transaction writes each row's connection details and XML
 * data into a topic's attributes. Paging state lives in _currentPage, _shownResults and
 * _maxResults, which the grid, the label and the Next/Previous handlers all read.
 */
using Elnerex;
using Elnerex.MindManager.Interop;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;
using static DatabaseLinker.DatabaseLinker;

namespace DatabaseLinker
{
    partial class TaskPane : Form
    {
        /// <summary>
        /// Target topic for the add-to-map transaction; it is set just before the transaction
        /// starts, and released and cleared at its end.
        /// </summary>
        private Topic _topic;
        private readonly Elnerex.MindManager.Interop.Application _application;
        private SchemaType _schemaType;
        /// <summary>
        /// Connection picked in the connection combo box; every table list, query and topic
        /// attribute reads from it, so it is set before any table can be chosen.
        /// </summary>
        private Connection _connection;
        /// <summary>
        /// Current page of search rows bound to the grid; after filtering, the grid shows its
        /// DefaultView limited to ModifiedCurrent rows, so grid row indexes are DefaultView
        /// positions, not Rows indexes.
        /// </summary>
        private DataTable _results;

        /// <summary>
        /// Rows staged for the next transaction, copied out of _results so later grid refreshes
        /// don't change what is written; row i becomes the i-th topic.
        /// </summary>
        private DataTable _current;

        /// <summary>
        /// Grid rows captured on mouse up and used as the drag set; a drag started on a row outside
        /// this list replaces it with that row alone.
        /// </summary>
        private List<DataGridViewRow> selectedRows;
        /// <summary>
        /// True while the hand-made tooltip for a disabled button is visible, so the timer is not
        /// rearmed until the mouse leaves the button.
        /// </summary>
        private bool _shown = false;

        /// <summary>
        /// Search term passed to the data layer; empty means no search, and placeholder text of the
        /// query box is never used as a term.
        /// </summary>
        private string _searchTerm;

        /// <summary>
        /// Most columns ShowResults turns on by itself when no explicit column list is given.
        /// </summary>
        private int _shownColumns;
        /// <summary>
        /// One-based page number, passed as Start to the search.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Total matching records reported by the last search, not the row count of the page; 0
        /// disables mapping, filtering and the column menu. Reset to 1 whenever paging restarts.
        /// </summary>
        private int _maxResults;
        /// <summary>
        /// Rows per page; starts at 10 and follows Component.settings.CountShownRecords once
        /// UpdateSettings sees a change.
        /// </summary>
        private int _shownResults;
        /// <summary>
        /// Grid row under the mouse at the last button press, or -1 from HitTest when the press hit
        /// no row; a drag starts only from a real row.
        /// </summary>
        private int _rowIndex;
        /// <summary>
        /// Timer ticks since the tooltip timer was armed; the tooltip is shown on the first tick
        /// only, and the count is reset when the mouse leaves the disabled button.
        /// </summary>
        private int _tickCount;

        /// <summary>
        /// Set true at the end of the constructor, after the connection list has been filled.
        /// </summary>
        public bool finishedLoading = false;

        /// <summary>
        /// Text colour marking a text box as showing its placeholder rather than user input; the
        /// filter, query and focus handlers compare ForeColor against it to tell the two apart.
        /// </summary>
        private static readonly Color __inactiveText = Color.FromArgb(69, 69, 69);

        /// <summary>
        /// Disabled button whose tooltip the timer will show next.
        /// </summary>
        private Control _toolTipControl = new Control();

        /// <summary>
        /// Grid-relative point of the last mouse press; a horizontal move more than 10 pixels away
        /// from it starts a drag.
        /// </summary>
        private Point _mouseRowLocation = new Point();
        /// <summary>
        /// Panel-relative mouse point when the tooltip timer was armed, used to place the tooltip
        /// near the cursor.
        /// </summary>
        private Point _mouseToolTipLocation = new Point();

        /// <summary>
        /// Shows tooltips over disabled buttons by hand after toolTip1's InitialDelay;
        /// panel1_MouseMove arms and stops it.
        /// </summary>
        private System.Windows.Forms.Timer _toolTipTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Order matters: InitializeRessources sets texts on controls that InitializeComponent
        /// creates, and Initialize then sets paging defaults and fills the connection list, which
        /// needs _application for the trial check. The Next/Previous tooltips InitializeRessources
        /// formats while _shownResults is still 0 are replaced in Initialize.
        /// </summary>
        public TaskPane(Elnerex.MindManager.Interop.Application application)
        {
            InitializeComponent();
            InitializeRessources();
            _application = application;
            Initialize();
        }

        #region Events and Properties

        /// <summary>
        /// Serializes one row of dataTable as a standalone XML document: Clone copies the column
        /// definitions without rows, ItemArray carries the row's values, and WriteSchema writes the
        /// column types along with the data. rowNumber must be a valid index into Rows.
        /// </summary>
        private string GetXmlDataSet(DataTable dataTable, int rowNumber)
        {
            // DataRow is copied to a new DataSet so that original columns are kept
            StringWriter sw = new StringWriter();
            DataSet ds = new DataSet();
            ds.Tables.Add(dataTable.Clone());
            ds.Tables[0].Rows.Add(dataTable.Rows[rowNumber].ItemArray);
            ds.WriteXml(sw, XmlWriteMode.WriteSchema);
            return sw.ToString();
        }

        /// <summary>
        /// Builds the attributes shared by every topic of one transaction from the current
        /// connection and selected table; xmlDataSet is left for the caller to fill per row. Needs
        /// a selected table and a loaded _results, since the title comes from GetHeaderColumns.
        /// </summary>
        private TopicInformation GetTopicInformation(string uri)
        {
            return new TopicInformation
                {
                    connectionUri = _connection.uri,
                    schemaTypeUri = _connection.type,
                    server = _connection.server,
                    database = _connection.database,
                    businessTypeUri = uri,
                    table = comboBox_Table.SelectedItem.ToString(),
                    title = GetHeaderColumns(),
                };
        }

        /// <summary>
        /// Writes the seven fields of topicInfo as attributes in the DatabaseLinker.Uri namespace
        /// of the topic; callers change only xmlDataSet between topics.
        /// </summary>
        private void SaveTopicInformation(Topic topic, TopicInformation topicInfo)
        {
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeBusinessTypeUri, topicInfo.businessTypeUri);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeConnectionUri, topicInfo.connectionUri);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeServer, topicInfo.server);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeDatabase, topicInfo.database);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeTable, topicInfo.table);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeTitle, topicInfo.title);
            topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(AttributeData, topicInfo.xmlDataSet);
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Called once from the constructor: two automatically chosen columns, page 1, ten rows per
        /// page; finishedLoading is set only after UpdateConnections has run.
        /// </summary>
        private void Initialize()
        {
            // Initialise variables
            _shownColumns = 2;
            _currentPage = 1;
            _maxResults = 1;
            _shownResults = 10;

            // The tooltips embed the page size, so they are formatted again wherever _shownResults
            // changes.
            toolTip1.SetToolTip(button_Next, string.Format(Properties.Resources.TaskPaneNext, _shownResults));
            toolTip1.SetToolTip(button_Previous, string.Format(Properties.Resources.TaskPanePrevious, _shownResults));

            selectedRows = new List<DataGridViewRow>();

            UpdateConnections();
            finishedLoading = true;
        }

        #endregion

        #region ... UI event handler

        /// <summary>
        /// Resets the pane to its no-connection state and reloads the list from
        /// Component.connections. It may be called from any thread: off the UI thread it re-runs
        /// itself there through Invoke and returns.
        /// </summary>
        public void UpdateConnections()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateConnections));
                return;
            }
            // Adding connections needs both the registry permission key and an unexpired trial.
            button_AddConnection.Enabled = Utility.GetKey(RegistryAllowEditConnections) && !_application.GetTrialExpired();
            
            // Clear data from earlier queries
            dataGridView_Results.DataSource = null;
            dataGridView_Results.Enabled = false;
            comboBox_Table.Items.Clear();
            comboBox_Table.Enabled = false;
            button_Next.Enabled = false;
            button_Previous.Enabled = false;
            button_ClearFilter.Enabled = false;
            button_Columns.Enabled = false;
            button_RunQuery.Enabled = false;
            button_MapResults.Enabled = false;
            textBox_Filter.Text = String.Empty;
            textBox_Filter.Enabled = false;
            // Calling the leave handler on the now empty box restores its placeholder text and
            // inactive colour.
            textBox_Leave(textBox_Filter, null);
            textBox_Query.Text = String.Empty;
            textBox_Query.Enabled = false;
            textBox_Leave(textBox_Query, null);
            contextMenuStrip2.Items.Clear();

            label_ShownRecords.Text = String.Empty;

            // Set connections
            comboBox_Connection.Items.Clear();
            comboBox_Connection.Items.AddRange(Component.connections.ToArray());
            comboBox_Connection.Enabled = comboBox_Connection.Items.Count > 0 && !_application.GetTrialExpired();
            // After the reload nothing is selected, so the configuration button stays off until a
            // connection is chosen.
            button_Configuration.Enabled = comboBox_Connection.SelectedIndex != -1 && Utility.GetKey(RegistryAllowEditConnections) && !_application.GetTrialExpired();
        }

        /// <summary>
        /// Applies a changed page size from the settings: paging restarts at page 1 and a shown
        /// table is searched again with its current visible columns. Marshals itself onto the UI
        /// thread like UpdateConnections; nothing changes once the trial has expired.
        /// </summary>
        public void UpdateSettings()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateSettings));
                return;
            }
            if (_shownResults != Component.settings.CountShownRecords && !_application.GetTrialExpired())
            {
                _currentPage = 1;
                _maxResults = 1;
                _shownResults = Component.settings.CountShownRecords;
                toolTip1.SetToolTip(button_Next, string.Format(Properties.Resources.TaskPaneNext, _shownResults));
                toolTip1.SetToolTip(button_Previous, string.Format(Properties.Resources.TaskPanePrevious, _shownResults));
                if (dataGridView_Results.DataSource != null)
                {
                    // GetVisibleColumns is read before RefreshGrid clears the grid columns, so the
                    // user's column choice carries over to the new search.
                    RefreshGrid(GetVisibleColumns());
                    RefreshLabel();
                }
            }
        }

        /// <summary>
        /// Sets grid column visibility after binding, then filters rows; grid column i is taken to
        /// be _results column i. With columns null, the first columns in order that are neither
        /// primary keys nor sbyte, byte or byte[] are shown, up to _shownColumns. Example: columns
        /// Id (key), Name, Photo (byte[]), City, Zip with a limit of 2 show Name and City, and the
        /// loop stops there. Otherwise exactly the columns whose names appear in columns are shown.
        /// </summary>
        private void ShowResults(DataColumn[] columns)
        {
            // Hide all columns to be able to write data
            for (int i = 0; i < dataGridView_Results.Columns.Count; i++)
            {
                dataGridView_Results.Columns[i].Visible = false;
            }

            for (int i = 0; i < dataGridView_Results.Columns.Count; i++)
            {
                if (columns == null)
                {
                    // Hide primary keys and blobs
                    if (!_results.Columns[i].ColumnName.IsPrimaryKey(_results) &&
                        _results.Columns[i].DataType != typeof(sbyte) &&
                        _results.Columns[i].DataType != typeof(byte[]) &&
                        _results.Columns[i].DataType != typeof(byte))
                    {
                        dataGridView_Results.Columns[i].Visible = true;
                    }
                    // Maximum is reached
                    if (dataGridView_Results.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible) == _shownColumns) break;
                }
                else
                {
                    // Matching is by name, so a name in columns that is absent from _results turns
                    // nothing on.
                    foreach (DataColumn column in columns)
                    {
                        if (_results.Columns[i].ColumnName == column.ColumnName)
                        {
                            dataGridView_Results.Columns[i].Visible = true;
                        }
                    }
                }
            }
            // Filtering comes after visibility because ApplyRowFilter only searches visible
            // columns.
            ApplyRowFilter();
        }

        /// <summary>
        /// Searches again and lets ShowResults choose the columns.
        /// </summary>
        private void RefreshGrid()
        {
            RefreshGrid(null);
        }

        /// <summary>
        /// Searches the selected table with the current term, page size and page, stores the total
        /// in _maxResults and rebinds the grid. With a total of 0 the grid is unbound and filter
        /// and map button are disabled, while the query box stays enabled as long as a term is set.
        /// Passing columns re-shows those columns by name after binding; null picks them afresh.
        /// </summary>
        private void RefreshGrid(DataColumn[] columns)
        {
            DataObject dataObject = new DataObject(_connection, _schemaType)
            {
                TableName = comboBox_Table.SelectedItem.ToString(),
                SearchTerm = _searchTerm != String.Empty ? _searchTerm : String.Empty,
                Limit = _shownResults,
                Start = _currentPage
            };
            // _maxResults is read from dataObject.maxResults after the search, not taken from the
            // page's row count.
            _results = DataLayer.Search(dataObject);
            // GetHeaderColumns looks up the topic title by _results.TableName, so the table name
            // is set here.
            _results.TableName = comboBox_Table.SelectedItem.ToString();
            _maxResults = dataObject.maxResults;
            button_MapResults.Enabled = _maxResults > 0;
            textBox_Query.Enabled = _searchTerm != String.Empty || _maxResults > 0;
            textBox_Filter.Enabled = _maxResults > 0;
            dataGridView_Results.Columns.Clear();
            dataGridView_Results.DataSource = _maxResults > 0 ? _results : null;
            if (_maxResults > 0)
            {
                // Mono's grid makes no column for a byte[] column, where .NET makes an image column:
                // it is added at its place, so grid column i stays data column i. Mono keeps an added
                // column through the next binding, hence the columns are cleared above.
                foreach (DataColumn column in _results.Columns)
                {
                    if (!dataGridView_Results.Columns.Contains(column.ColumnName))
                    {
                        dataGridView_Results.Columns.Insert(column.Ordinal, new DataGridViewImageColumn { Name = column.ColumnName, DataPropertyName = column.ColumnName });
                    }
                }
                // Primary keys are set before ShowResults, whose automatic choice and
                // RefreshColumns' menu skip key columns.
                _results.SetPrimaryKeys(_connection, _schemaType);
                ShowResults(columns);
            }
        }

        /// <summary>
        /// Shows the record range of the page and enables the paging buttons. Example: page 3, 10
        /// per page, 25 records gives from 21 and to min(30, 25) = 25; Next is off since 30 is not
        /// below 25, and Previous is on. With 0 records the label is empty.
        /// </summary>
        private void RefreshLabel()
        {
            int fromRecord = _currentPage * _shownResults - _shownResults + 1;
            int toRecord = (_currentPage * _shownResults) > _maxResults ? _maxResults : _currentPage * _shownResults;
            button_Next.Enabled = (_currentPage * _shownResults) < _maxResults;
            button_Previous.Enabled = _currentPage != 1;
            label_ShownRecords.Text = _maxResults > 0 ? 
                String.Format(Properties.Resources.StringsRecordCount, fromRecord.ToString(), toRecord.ToString(), _maxResults) : 
                String.Empty;
        }

        /// <summary>
        /// Rebuilds the column menu with one checkable item per grid column, leaving out key, byte
        /// and byte[] columns; each item is checked to match the column's visibility, so it must
        /// run after ShowResults. Items are named after their column so item_Click can find it.
        /// </summary>
        private void RefreshColumns()
        {
            button_Columns.Enabled = _maxResults > 0;
            contextMenuStrip2.Items.Clear();
            for (int i = 0; i < dataGridView_Results.Columns.Count; i++)
            {
                var item = new ToolStripMenuItem();
                if (!dataGridView_Results.Columns[i].Name.IsPrimaryKey(_results) &&
                    _results.Columns[i].DataType != typeof(byte[]) &&
                    _results.Columns[i].DataType != typeof(byte))
                {
                    item.Text = dataGridView_Results.Columns[i].Name;
                    item.Name = dataGridView_Results.Columns[i].Name;
                    item.Checked = dataGridView_Results.Columns[i].Visible;
                    item.Click += new EventHandler(item_Click);
                    contextMenuStrip2.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Returns the visible columns in _results order; the array is sized by the grid's visible
        /// count, and each _results column is looked up in the grid by name, so every one must
        /// exist there.
        /// </summary>
        private DataColumn[] GetVisibleColumns()
        {
            DataColumn[] columns = new DataColumn[dataGridView_Results.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible)];
            int columnNumber = 0;
            foreach (DataColumn column in _results.Columns)
            {
                if (dataGridView_Results.Columns[column.ColumnName].Visible)
                {
                    columns[columnNumber++] = column;
                }
            }
            return columns;
        }

        /// <summary>
        /// Builds the topic title: the connection's configured title when it has header columns for
        /// the table, otherwise each visible column name as "[Name]: " with the last ": " cut off.
        /// Example: visible Name and City give "[Name]: [City]".
        /// </summary>
        private string GetHeaderColumns()
        {
            string topicTitle = String.Empty;

            if (_connection.ContainsHeaderColumns(comboBox_Table.SelectedItem.ToString()))
            {
                topicTitle = _connection.GetTopicTitle(_results.TableName);
            }
            else
            {
                foreach (DataColumn column in _results.Columns)
                {
                    if (dataGridView_Results.Columns[column.ColumnName].Visible)
                    {
                        topicTitle += "[" + column.ColumnName + "]: ";
                    }
                }
                topicTitle = topicTitle.Remove(topicTitle.Length - 2);
            }

            return topicTitle;
        }

        /// <summary>
        /// Filters the current page in memory through row states: a row stays only if every word of
        /// the filter box occurs, ignoring case, in some visible column. Passing rows are marked
        /// Modified in _results and the default view shows only ModifiedCurrent rows, so an empty
        /// or placeholder filter marks and shows every row.
        /// </summary>
        private void ApplyRowFilter()
        {
            // Remove the default view, so that we can set our own view
            _results.DefaultView.RowStateFilter = DataViewRowState.None;
            // AcceptChanges clears the marks of the previous filter so each run starts with all
            // rows Unchanged.
            _results.AcceptChanges();

            // Words are matched on a copy carrying OriginalRowNumber, because GetChanges returns a
            // new table whose row positions no longer match _results.
            DataTable changeTable = _results.Copy();
            changeTable.Columns.Add("OriginalRowNumber", typeof(Int32));
            for (int i = 0; i < changeTable.Rows.Count; i++)
            {
                changeTable.Rows[i]["OriginalRowNumber"] = i;
            }
            changeTable.AcceptChanges();

            if (textBox_Filter.Text != String.Empty && textBox_Filter.ForeColor != __inactiveText)
            {
                // Words are split on single spaces; empty pieces from repeated spaces are skipped.
                string[] words = textBox_Filter.Text.Split(' ');
                foreach (string word in words)
                {
                    if (word != String.Empty)
                    {
                        foreach (DataGridViewColumn column in dataGridView_Results.Columns)
                        {
                            if (column.Visible)
                            {
                                foreach (DataRow row in changeTable.Rows)
                                {
                                    // A row already matched for this word is not tested again on
                                    // later columns.
                                    if (row.RowState != DataRowState.Modified)
                                    {
                                        try
                                        {
                                            String cellValue = row[column.Name].ToString().ToLower();
                                            if (cellValue.Contains(word.ToLower()))
                                            {
                                                row.SetModified();
                                            }
                                        }
                                        catch{}
                                    }
                                }
                            }
                        }
                        // Keeps only rows that matched this word, so each word narrows further:
                        // AND across words, OR across columns. Example: filter "ber ma" keeps a
                        // row with City "Berlin" and Name "Max". GetChanges returns null when
                        // nothing matched, which ends the loop.
                        changeTable = changeTable.GetChanges(DataRowState.Modified);
                        if (changeTable == null) break;
                        // Resetting the states lets the next word mark its own matches.
                        changeTable.AcceptChanges();
                    }
                }
            }

            // A null changeTable means some word matched nothing, so no row is marked and the view
            // is empty.
            if (changeTable != null)
            {
                for (int i = 0; i < changeTable.Rows.Count; i++)
                {
                    // OriginalRowNumber maps each surviving copy back to its row in _results.
                    _results.Rows[Convert.ToInt32(changeTable.Rows[i]["OriginalRowNumber"])].SetModified();
                }
            }
            _results.DefaultView.RowStateFilter = DataViewRowState.ModifiedCurrent;
            // Selection is cleared because the old selected indexes would point at other rows of
            // the new view.
            dataGridView_Results.ClearSelection();
        }

        /// <summary>
        /// Joins the visible values of view row index with ": "; relies on grid column i being
        /// _results column i.
        /// </summary>
        private string GetTopicText(int index)
        {
            DataRow dataRow = _results.DefaultView[index].Row;
            String topicText = string.Empty;
            for (int i = 0; i < dataGridView_Results.Columns.Count; i++)
            {
                if (dataGridView_Results.Columns[i].Visible)
                {
                    topicText += dataRow[i].ToString() + ": ";
                }
            }
            return topicText.Remove(topicText.Length - 2);
        }

        /// <summary>
        /// Copies the rows passing the filter, in view order, into a new table with the same
        /// columns.
        /// </summary>
        private DataTable CreateTableFromAll()
        {
            DataTable newTable = _results.Clone();
            for (int i = 0; i < _results.DefaultView.Count; i++)
            {
                newTable.Rows.Add(_results.DefaultView[i].Row.ItemArray);
            }
            return newTable;
        }

        /// <summary>
        /// Copies the selected grid rows into a new table; grid indexes are DefaultView positions,
        /// so they pick the filtered rows the user sees, in the order SelectedRows lists them.
        /// </summary>
        private DataTable CreateTableFromSelection()
        {
            DataTable newTable = _results.Clone();
            for (int i = 0; i < dataGridView_Results.SelectedRows.Count; i++)
            {
                newTable.Rows.Add(_results.DefaultView[dataGridView_Results.SelectedRows[i].Index].Row.ItemArray);
            }
            return newTable;
        }

        /// <summary>
        /// Started on a worker thread by the connection handler; it re-invokes itself on the UI
        /// thread, where the rest of the body, including the schema query, runs.
        /// </summary>
        private void GetTables()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(GetTables));
                return;
            }
            comboBox_Connection.Enabled = false;
            // A DefaultComboBoxItem placeholder is shown while loading; the table handler ignores
            // selections of that type.
            comboBox_Table.SelectedIndex = comboBox_Table.Items.Add(new DefaultComboBoxItem(Properties.Resources.StringsLoadingTables));
            _schemaType = SchemaType.GetSchemaType(_connection.type);
            DataObject dataObject = new DataObject(_connection, _schemaType, SchemaTypeTables);
            // A null result leaves the table list empty and disabled.
            Object[] tables = DataLayer.GetSchemaWithRestrictions(dataObject);
            comboBox_Table.Items.Clear();
            if (tables != null)
            {
                comboBox_Table.Items.AddRange(tables);
                // Remove already mapped tables
                for (int i = 0; i < comboBox_Table.Items.Count; i++)
                {
                    if (_connection.ContainsTable(comboBox_Table.Items[i].ToString()))
                    {
                        // Tables already mapped for this connection are dropped; i-- keeps the
                        // index on the item that slid into the freed slot.
                        comboBox_Table.Items.Remove(comboBox_Table.Items[i--]);
                    }
                }
            }
            comboBox_Table.Enabled = comboBox_Table.Items.Count > 0;
            comboBox_Connection.Enabled = true;
        }

        #endregion

        #region ... UI event handler

        /// <summary>
        /// Stores the chosen connection, clears all table and result state, then loads its tables
        /// through GetTables on a new thread given the current UI culture. Also used by the
        /// connection refresh menu item.
        /// </summary>
        private void comboBox_Connection_SelectionChangeCommitted(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            _connection = (Connection)((ComboBox)sender).SelectedItem;
            // Clear data from earlier queries
            dataGridView_Results.DataSource = null;
            dataGridView_Results.Enabled = false;
            comboBox_Table.Items.Clear();
            comboBox_Table.Enabled = false;
            button_Next.Enabled = false;
            button_Previous.Enabled = false;
            button_ClearFilter.Enabled = false;
            button_Columns.Enabled = false;
            button_RunQuery.Enabled = false;
            button_MapResults.Enabled = false;
            textBox_Filter.Text = String.Empty;
            textBox_Filter.Enabled = false;
            textBox_Leave(textBox_Filter, null);
            textBox_Query.Text = String.Empty;
            textBox_Query.Enabled = false;
            textBox_Leave(textBox_Query, null);
            contextMenuStrip2.Items.Clear();

            label_ShownRecords.Text = String.Empty;
            button_Configuration.Enabled = comboBox_Connection.SelectedIndex != -1 && Utility.GetKey(RegistryAllowEditConnections) && !_application.GetTrialExpired();

            try
            {
                Thread thread = new Thread(GetTables);
                thread.CurrentUICulture = CultureInfo.CurrentUICulture;
                thread.Start();
            }
            catch (Exception ex)
            {
                // Failures while creating or starting the thread are shown as a warning.
                ex.Message.ShowWarning();
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Ignores the loading placeholder. Otherwise resets paging, search term and both text
        /// boxes, then searches page 1 with automatically chosen columns. Also used by the table
        /// refresh menu item.
        /// </summary>
        private void comboBox_Table_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (((ComboBox)sender).SelectedItem.GetType() != typeof(DefaultComboBoxItem))
            {
                Cursor = Cursors.WaitCursor;
                dataGridView_Results.DataSource = null;
                dataGridView_Results.Enabled = true;
                _shownColumns = 2;
                _currentPage = 1;
                _maxResults = 1;
                textBox_Query.Text = String.Empty;
                textBox_Leave(textBox_Query, null);
                button_RunQuery.Enabled = true;
                textBox_Filter.Text = String.Empty;
                textBox_Leave(textBox_Filter, null);
                _searchTerm = String.Empty;
                RefreshGrid();
                // RefreshLabel and RefreshColumns read _maxResults and the grid columns that
                // RefreshGrid has just set.
                RefreshLabel();
                RefreshColumns();
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Takes the query text unless it is the placeholder, clears the filter and searches from
        /// page 1; RefreshGrid with no list chooses columns afresh, so earlier column picks are
        /// dropped.
        /// </summary>
        private void button_RunQuery_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            _searchTerm = textBox_Query.ForeColor == __inactiveText ? String.Empty : textBox_Query.Text;
            textBox_Filter.Text = String.Empty;
            textBox_Leave(textBox_Filter, null);
            _currentPage = 1;
            RefreshGrid();
            RefreshLabel();
            RefreshColumns();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Setting the placeholder also raises TextChanged, which re-filters too; ApplyRowFilter
        /// treats placeholder text as no filter and shows every row.
        /// </summary>
        private void button_ClearFilter_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            textBox_Filter.Text = String.Empty;
            textBox_Leave(textBox_Filter, null);
            if (dataGridView_Results.DataSource != null)
            {
                ApplyRowFilter();
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Filters on every text change; text in the inactive colour counts as no filter.
        /// </summary>
        private void textBox_Filter_TextChanged(object sender, EventArgs e)
        {
            button_ClearFilter.Enabled = textBox_Filter.Text != String.Empty && textBox_Filter.ForeColor != __inactiveText;
            if (dataGridView_Results.DataSource != null)
            {
                ApplyRowFilter();
            }
        }

        /// <summary>
        /// Placeholder text is recognised by colour, not by content, so typed words equal to the
        /// placeholder still count as input.
        /// </summary>
        private void textBox_Enter(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (textBox.ForeColor == __inactiveText)
            {
                textBox.ForeColor = SystemColors.WindowText;
                textBox.Text = String.Empty;
            }
        }

        /// <summary>
        /// Restores the placeholder when the box is left empty, using the resource named in the
        /// box's Tag. The colour is set before the text, so the TextChanged filter sees the
        /// placeholder as inactive rather than filtering by its words.
        /// </summary>
        private void textBox_Leave(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (textBox.Text == String.Empty)
            {
                textBox.ForeColor = __inactiveText;
                textBox.Text = Properties.Resources.ResourceManager.GetString(textBox.Tag.ToString());
            }
        }

        /// <summary>
        /// Enter runs the query; the click handler ignores its arguments, so nulls are passed.
        /// </summary>
        private void textBox_Query_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                button_RunQuery_Click(null, null);
            }
        }

        private void button_AddConnection_Click(object sender, EventArgs e)
        {
            new DialogConnections().ShowDialog();
        }

        /// <summary>
        /// Constructs ConfigurationMap with the connection's uri; the button is enabled only while
        /// a connection is selected.
        /// </summary>
        private void button_Configuration_Click(object sender, EventArgs e)
        {
            new ConfigurationMap(_connection.uri);
        }

        /// <summary>
        /// Advances only while records remain past this page: page 2 of 10 rows with 25 records
        /// goes to 3, page 3 stays. Visible columns are captured before RefreshGrid rebinds the
        /// grid.
        /// </summary>
        private void button_Next_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            _currentPage = (_currentPage * _shownResults) < _maxResults ? _currentPage + 1 : _currentPage;
            RefreshGrid(GetVisibleColumns());
            RefreshLabel();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Never goes below page 1.
        /// </summary>
        private void button_Previews_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            _currentPage = _currentPage == 1 ? _currentPage : _currentPage - 1;
            RefreshGrid(GetVisibleColumns());
            RefreshLabel();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Re-checks permission and trial state whenever visibility changes, and reloads the
        /// connection list if its combo box is disabled and the trial has not expired.
        /// </summary>
        private void TaskPane_VisibleChanged(object sender, EventArgs e)
        {
            button_AddConnection.Enabled = Utility.GetKey(RegistryAllowEditConnections) && !_application.GetTrialExpired();
            button_Configuration.Enabled = comboBox_Connection.SelectedIndex != -1 && Utility.GetKey(RegistryAllowEditConnections) && !_application.GetTrialExpired();
            if (!_application.GetTrialExpired() && !comboBox_Connection.Enabled)
            {
                comboBox_Connection.Items.Clear();
                comboBox_Connection.Items.AddRange(Component.connections.ToArray());
                comboBox_Connection.Enabled = comboBox_Connection.Items.Count > 0;
            }
        }

        /// <summary>
        /// Before showing the column menu, disables the checked item when only one column is
        /// visible, so the last visible column cannot be hidden. The menu opens at the button's
        /// bottom-right corner.
        /// </summary>
        private void button_Columns_Click(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in contextMenuStrip2.Items)
            {
                if (dataGridView_Results.Columns.Cast<DataGridViewColumn>().Count(c => c.Visible) == 1 && item.Checked)
                {
                    item.Enabled = false;
                }
                else
                {
                    item.Enabled = true;
                }
            }
            contextMenuStrip2.Show(button_Columns, new Point(button_Columns.Size.Width, button_Columns.Size.Height));
        }

        /// <summary>
        /// Toggles the column named like the item; visibility is set from the old check state
        /// before the check flips. The row filter is not re-run here.
        /// </summary>
        private void item_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            dataGridView_Results.Columns[item.Name].Visible = !item.Checked;
            item.Checked = !item.Checked;
        }

        /// <summary>
        /// Opens the add-to-map menu above and to the right of the button.
        /// </summary>
        private void button_MapResults_Click(object sender, EventArgs e)
        {
            contextMenuStrip1.Show(button_MapResults, new Point(0, 0), ToolStripDropDownDirection.AboveRight);
        }

        /// <summary>
        /// Runs inside the document transaction: registers the business type for the visible
        /// columns, adds one subtopic under _topic per row of _current, stores that row's XML and
        /// the connection details on it, and selects the new topics.
        /// </summary>
        void transaction_AddTopicsToMap_Execute(Document pDocument)
        {
            string uri = BusinessType.CreateBusinessTypeUri(_connection, _results, GetVisibleColumns(), false);
            BusinessType.AddBusinessType(uri, _results, _connection, GetVisibleColumns(), true);
            TopicInformation topicInfo = GetTopicInformation(uri);

            Selection selection = pDocument.Selection;
            selection.RemoveAll();
            for (int i = 0; i < _current.Rows.Count; i++)
            {
                // Host events stay off while the empty topic is created and its attributes and
                // business type are written, and are back on before it joins the selection.
                Component._events.DisableEvents();
                Topic topic = _topic.AddSubTopic("");
                // Only xmlDataSet differs per topic; the rest of topicInfo is shared.
                topicInfo.xmlDataSet = GetXmlDataSet(_current, i);
                SaveTopicInformation(topic, topicInfo);
                topic.BusinessTopic.BusinessTypeUri = uri;
                Component._events.EnableEvents();
                selection.Add(topic);
            }
            // The COM references to the target topic and document are released when this work
            // ends; _topic is cleared so Dispose does not release it a second time.
            _topic.CenterInView();
            _topic.Release();
            _topic = null;
            pDocument.Release();
        }

        /// <summary>
        /// Runs in the transaction started after a drop: the selection, indexed from 1, is paired
        /// with _current, indexed from 0, so selection item i takes row i-1. The selection is
        /// expected to hold exactly one topic per dragged row.
        /// </summary>
        void transaction_DragAndDrop_Execute(Document pDocument)
        {
            string uri = BusinessType.CreateBusinessTypeUri(_connection, _results, GetVisibleColumns(), false);
            BusinessType.AddBusinessType(uri, _results, _connection, GetVisibleColumns(), true);
            TopicInformation topicInfo = GetTopicInformation(uri);

            Selection selection = pDocument.Selection;
            for (int i = 1; i <= selection.Count; ++i)
            {
                Topic topic = selection[i] as Topic;
                topicInfo.xmlDataSet = GetXmlDataSet(_current, i - 1);
                SaveTopicInformation(topic, topicInfo);
                topic.BusinessTopic.BusinessTypeUri = uri;
            }
            pDocument.Release();
        }

        /// <summary>
        /// Adds the selected or all rows, by the menu item's tag, under the given topic.
        /// </summary>
        private void AddTopicsToMapTransaction(Topic topic, string tag)
        {
            // _topic and _current are fields because the Execute handler receives only the
            // document.
            _topic = topic;
            // Any tag other than "selection" adds all filtered rows.
            _current = tag == "selection" ? CreateTableFromSelection() : CreateTableFromAll();
            Transaction transaction = topic.Document.NewTransaction(Properties.Resources.TransactionAddTopics);
            transaction.Execute += new TransactionExecuteEventHandler(transaction_AddTopicsToMap_Execute);
            transaction.Start();
        }

        /// <summary>
        /// Links the topics the host made from the dropped text, which it leaves selected, to the
        /// dragged rows in the order they were dragged.
        /// </summary>
        private void DragAndDropTransaction()
        {
            // Builds _current from the captured drag rows; each grid index is a DefaultView
            // position in the filtered page.
            _current = _results.Clone();
            foreach (DataGridViewRow row in selectedRows)
            {
                _current.Rows.Add(_results.DefaultView[row.Index].Row.ItemArray);
            }
            // The transaction targets the active document, where the dropped text became topics.
            Transaction transaction = _application.ActiveDocument.NewTransaction(Properties.Resources.TransactionAddTopics);
            transaction.Execute += new TransactionExecuteEventHandler(transaction_DragAndDrop_Execute);
            transaction.Start();
        }

        /// <summary>
        /// Records the row and point of the press for MouseMove to decide on a drag.
        /// </summary>
        private void dataGridView_Results_MouseDown(object sender, MouseEventArgs e)
        {
            _rowIndex = dataGridView_Results.HitTest(e.X, e.Y).RowIndex;
            _mouseRowLocation = new Point(e.X, e.Y);
        }

        /// <summary>
        /// Captures the grid's selection after each click; MouseMove uses it as the drag set.
        /// </summary>
        private void dataGridView_Results_MouseUp(object sender, MouseEventArgs e)
        {
            selectedRows.Clear();
            foreach (DataGridViewRow row in dataGridView_Results.SelectedRows)
            {
                selectedRows.Add(row);
            }
        }

        /// <summary>
        /// Starts a drag once the left button is held after pressing on a row and the mouse is more
        /// than 10 pixels left or right of the press point; vertical moves alone never start one.
        /// Example: press at x = 50, the drag begins at x = 61. DoDragDrop returns when the drag
        /// ends, and the transaction then links the topics.
        /// </summary>
        private void dataGridView_Results_MouseMove(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left && _rowIndex != -1)
            {
                // If the mouse moves outside the rectangle, start the drag and drop
                if ((e.X - _mouseRowLocation.X > 10) || (e.X - _mouseRowLocation.X < -10))
                {
                    // With no captured selection, only the pressed row is dragged.
                    if (selectedRows.Count == 0)
                    {
                        selectedRows.Clear();
                        selectedRows.Add(dataGridView_Results.Rows[_rowIndex]);
                    }

                    // Clicked row is not in selection
                    if (selectedRows.Count > 0 && !selectedRows.Contains(dataGridView_Results.Rows[_rowIndex]))
                    {
                        selectedRows.Clear();
                        selectedRows.Add(dataGridView_Results.Rows[_rowIndex]);
                    }

                    foreach (DataGridViewRow gridRow in selectedRows)
                    {
                        // Reselects the dragged rows so the grid shows what is being dragged.
                        dataGridView_Results.Rows[gridRow.Index].Selected = true;
                    }
                    // The drag carries plain text only; the following transaction pairs the
                    // resulting topics with the rows.
                    dataGridView_Results.DoDragDrop(DragAndDropObject(), DragDropEffects.Copy);
                    DragAndDropTransaction();
                }
            }
        }

        /// <summary>
        /// Builds the drag text: per row the visible values joined with ": ", and with more than
        /// one row each row ends in a newline. Example: rows (Max, Berlin) and (Eva, Rome) give
        /// "Max: Berlin\nEva: Rome\n"; a single row gives "Max: Berlin".
        /// </summary>
        private string DragAndDropObject()
        {
            string draggedTopicText = "";
            foreach (DataGridViewRow gridRow in selectedRows)
            {
                DataRow dataRow = _results.DefaultView[gridRow.Index].Row;
                for (int i = 0; i < dataGridView_Results.Columns.Count; i++)
                {
                    if (dataGridView_Results.Columns[i].Visible)
                    {
                        draggedTopicText += dataRow[i].ToString() + ": ";
                    }
                }
                draggedTopicText = selectedRows.Count > 1 ? draggedTopicText.Remove(draggedTopicText.Length - 2) + "\n" : draggedTopicText.Remove(draggedTopicText.Length - 2);
            }
            return draggedTopicText;
        }

        /// <summary>
        /// Shows tooltips by hand for the listed buttons while they are disabled: resting over one
        /// arms the timer with toolTip1's InitialDelay. Moving over anything else stops the timer,
        /// resets the tick count and hides the tooltips.
        /// </summary>
        private void panel1_MouseMove(object sender, MouseEventArgs e)
        {
            _toolTipTimer.Interval = toolTip1.InitialDelay;
            // Removed first, so the handler is subscribed once however often the mouse moves.
            _toolTipTimer.Tick -= new EventHandler(_toolTipTimer_Tick);
            _toolTipTimer.Tick += new EventHandler(_toolTipTimer_Tick);

            List<Control> controls = new List<Control>();
            controls.Add(button_RunQuery);
            controls.Add(button_Configuration);
            controls.Add(button_AddConnection);
            controls.Add(button_Columns);
            controls.Add(button_ClearFilter);
            controls.Add(button_Next);
            controls.Add(button_Previous);

            Control control = panel1.GetChildAtPoint(e.Location);
            // Only disabled controls reach this branch; enabled buttons show their tooltips
            // through toolTip1 itself.
            if (control != null && !control.Enabled)
            {
                foreach (Control listedControl in controls)
                {
                    // _shown keeps the timer from being rearmed while the tooltip is visible.
                    if (control == listedControl && !_shown)
                    {
                        _toolTipControl = listedControl;
                        _mouseToolTipLocation = e.Location;
                        _toolTipTimer.Start();
                    }
                }
            }
            else
            {
                _toolTipTimer.Stop();
                _tickCount = 0;
                foreach (Control listedControl in controls)
                {
                    toolTip1.Hide(listedControl);
                    _shown = false;
                }
            }
        }

        /// <summary>
        /// Shows the tooltip once per arming, on the first tick; later ticks only count until the
        /// mouse leaves.
        /// </summary>
        private void _toolTipTimer_Tick(object sender, EventArgs e)
        {
            _tickCount++;
            if (_tickCount == 1)
            {
                // The mouse point is made relative to the control, then moved down by the cursor
                // height minus an offset of 14 on OS major version 6, 11 otherwise.
                int x = _mouseToolTipLocation.X - _toolTipControl.Location.X;
                int y = _mouseToolTipLocation.Y - _toolTipControl.Location.Y;
                int cursorOffset = (Environment.OSVersion.Version.Major == 6) ? 14 : 11; // size of the mouse cursor
                toolTip1.Show(toolTip1.GetToolTip(_toolTipControl), _toolTipControl, x, y + Cursors.Default.Size.Height - cursorOffset, toolTip1.AutoPopDelay);
                _shown = true;
            }
        }

        /// <summary>
        /// Adds rows under the central topic of a newly created map; the item's Tag chooses
        /// selection or all rows.
        /// </summary>
        private void newMapToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddTopicsToMapTransaction(_application.AllDocuments.Add(true).CentralTopic, ((ToolStripMenuItem)sender).Tag.ToString());
        }

        /// <summary>
        /// Targets the primary selected topic of the active document; the Opening handler enables
        /// these items only when a topic is selected.
        /// </summary>
        private void currentTopicToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddTopicsToMapTransaction(_application.ActiveDocument.Selection.PrimaryTopic, ((ToolStripMenuItem)sender).Tag.ToString());
        }

        private void centralTopicToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddTopicsToMapTransaction(_application.ActiveDocument.CentralTopic, ((ToolStripMenuItem)sender).Tag.ToString());
        }

        /// <summary>
        /// Searches the selected table again from page 1, as a fresh table choice does.
        /// </summary>
        private void refreshTableToolStripMenuItem_Click(object sender, EventArgs e)
        {
            comboBox_Table_SelectionChangeCommitted(comboBox_Table, new EventArgs());
        }

        /// <summary>
        /// Reloads the selected connection's tables and clears the results.
        /// </summary>
        private void refreshConnectionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            comboBox_Connection_SelectionChangeCommitted(comboBox_Connection, new EventArgs());
        }

        /// <summary>
        /// Enables items by what is available: rows in the grid, an open document, a selected
        /// topic; selection items also need selected grid rows.
        /// </summary>
        private void addToMapcontextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            bool showAddAll = dataGridView_Results.Rows.Count > 0;
            bool showCentralTopic = showAddAll && _application.ActiveDocument != null;
            bool showCurrentTopc = showCentralTopic && _application.ActiveDocument.Selection.HasTopic;
            bool showAddSelected = dataGridView_Results.SelectedRows.Count > 0;

            selectionNewMapToolStripMenuItem.Enabled = showAddAll && showAddSelected;
            selectionCentralTopicToolStripMenuItem.Enabled = showCentralTopic && showAddSelected;
            selectionCurrentTopicToolStripMenuItem.Enabled = showCurrentTopc && showAddSelected;

            allNewMapToolStripMenuItem.Enabled = showAddAll;
            allCentralTopicToolStripMenuItem.Enabled = showCentralTopic;
            allCurrentTopicToolStripMenuItem.Enabled = showCurrentTopc;
        }

        /// <summary>
        /// Suppresses the refresh menu while no table is selected.
        /// </summary>
        private void tableContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (comboBox_Table.SelectedIndex == -1)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Suppresses the refresh menu while no connection is selected.
        /// </summary>
        private void connectionContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (comboBox_Connection.SelectedIndex == -1)
            {
                e.Cancel = true;
            }
        }

        private void resultsContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            
        }

        #endregion

        #region ... internal
        /// <summary>
        /// Releases the topic reference held in _topic, then disposes the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this._topic.Release();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        /// <summary>
        /// Creates and lays out the controls and wires their events; the filter and query boxes
        /// start in the inactive colour and carry in Tag the resource names of their placeholders,
        /// which textBox_Leave reads.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(TaskPane));
            this.textBox_Filter = new System.Windows.Forms.TextBox();
            this.label_Results = new System.Windows.Forms.Label();
            this.label_Dividor2 = new System.Windows.Forms.Label();
            this.label_Connection = new System.Windows.Forms.Label();
            this.comboBox_Connection = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip4 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.refreshToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.label_Table = new System.Windows.Forms.Label();
            this.comboBox_Table = new System.Windows.Forms.ComboBox();
            this.contextMenuStrip3 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.refreshToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label_Dividor1 = new System.Windows.Forms.Label();
            this.button_Configuration = new System.Windows.Forms.Button();
            this.button_AddConnection = new System.Windows.Forms.Button();
            this.textBox_Query = new System.Windows.Forms.TextBox();
            this.button_RunQuery = new System.Windows.Forms.Button();
            this.button_ClearFilter = new System.Windows.Forms.Button();
            this.button_Columns = new System.Windows.Forms.Button();
            this.dataGridView_Results = new System.Windows.Forms.DataGridView();
            this.button_Previous = new System.Windows.Forms.Button();
            this.button_Next = new System.Windows.Forms.Button();
            this.button_MapResults = new System.Windows.Forms.Button();
            this.label_DefineDatabase = new System.Windows.Forms.Label();
            this.label_Search = new System.Windows.Forms.Label();
            this.label_ShownRecords = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label_Dividor3 = new System.Windows.Forms.Label();
            this.contextMenuStrip5 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addToMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToCentralTopicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToNewMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectionCurrentTopicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectionCentralTopicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectionNewMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.addAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allCurrentTopicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allCentralTopicToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.allNewMapToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.contextMenuStrip4.SuspendLayout();
            this.contextMenuStrip3.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Results)).BeginInit();
            this.panel2.SuspendLayout();
            this.contextMenuStrip5.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox_Filter
            // 
            resources.ApplyResources(this.textBox_Filter, "textBox_Filter");
            this.textBox_Filter.ForeColor = global::DatabaseLinker.TaskPane.__inactiveText;
            this.textBox_Filter.Name = "textBox_Filter";
            this.textBox_Filter.Tag = "TaskPaneFilter";
            this.textBox_Filter.TextChanged += new System.EventHandler(this.textBox_Filter_TextChanged);
            this.textBox_Filter.Leave += new System.EventHandler(this.textBox_Leave);
            this.textBox_Filter.Enter += new System.EventHandler(this.textBox_Enter);
            // 
            // label_Results
            // 
            resources.ApplyResources(this.label_Results, "label_Results");
            this.label_Results.Name = "label_Results";
            // 
            // label_Dividor2
            // 
            resources.ApplyResources(this.label_Dividor2, "label_Dividor2");
            this.label_Dividor2.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label_Dividor2.Name = "label_Dividor2";
            // 
            // label_Connection
            // 
            resources.ApplyResources(this.label_Connection, "label_Connection");
            this.label_Connection.AutoEllipsis = true;
            this.label_Connection.Name = "label_Connection";
            // 
            // comboBox_Connection
            // 
            resources.ApplyResources(this.comboBox_Connection, "comboBox_Connection");
            this.comboBox_Connection.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.comboBox_Connection.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBox_Connection.ContextMenuStrip = this.contextMenuStrip4;
            this.comboBox_Connection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Connection.FormattingEnabled = true;
            this.comboBox_Connection.Name = "comboBox_Connection";
            this.comboBox_Connection.SelectionChangeCommitted += new System.EventHandler(this.comboBox_Connection_SelectionChangeCommitted);
            // 
            // contextMenuStrip4
            // 
            this.contextMenuStrip4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem1});
            this.contextMenuStrip4.Name = "contextMenuStrip4";
            resources.ApplyResources(this.contextMenuStrip4, "contextMenuStrip4");
            this.contextMenuStrip4.Opening += new System.ComponentModel.CancelEventHandler(this.connectionContextMenuStrip_Opening);
            // 
            // refreshToolStripMenuItem1
            // 
            this.refreshToolStripMenuItem1.Name = "refreshToolStripMenuItem1";
            resources.ApplyResources(this.refreshToolStripMenuItem1, "refreshToolStripMenuItem1");
            this.refreshToolStripMenuItem1.Click += new System.EventHandler(this.refreshConnectionToolStripMenuItem_Click);
            // 
            // label_Table
            // 
            resources.ApplyResources(this.label_Table, "label_Table");
            this.label_Table.AutoEllipsis = true;
            this.label_Table.Name = "label_Table";
            // 
            // comboBox_Table
            // 
            resources.ApplyResources(this.comboBox_Table, "comboBox_Table");
            this.comboBox_Table.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.comboBox_Table.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this.comboBox_Table.ContextMenuStrip = this.contextMenuStrip3;
            this.comboBox_Table.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_Table.FormattingEnabled = true;
            this.comboBox_Table.Name = "comboBox_Table";
            this.comboBox_Table.SelectionChangeCommitted += new System.EventHandler(this.comboBox_Table_SelectionChangeCommitted);
            // 
            // contextMenuStrip3
            // 
            this.contextMenuStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.refreshToolStripMenuItem});
            this.contextMenuStrip3.Name = "contextMenuStrip3";
            resources.ApplyResources(this.contextMenuStrip3, "contextMenuStrip3");
            this.contextMenuStrip3.Opening += new System.ComponentModel.CancelEventHandler(this.tableContextMenuStrip_Opening);
            // 
            // refreshToolStripMenuItem
            // 
            this.refreshToolStripMenuItem.Name = "refreshToolStripMenuItem";
            resources.ApplyResources(this.refreshToolStripMenuItem, "refreshToolStripMenuItem");
            this.refreshToolStripMenuItem.Click += new System.EventHandler(this.refreshTableToolStripMenuItem_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label_Dividor1);
            this.panel1.Controls.Add(this.label_Dividor2);
            this.panel1.Controls.Add(this.comboBox_Connection);
            this.panel1.Controls.Add(this.button_Configuration);
            this.panel1.Controls.Add(this.button_AddConnection);
            this.panel1.Controls.Add(this.comboBox_Table);
            this.panel1.Controls.Add(this.textBox_Query);
            this.panel1.Controls.Add(this.button_RunQuery);
            this.panel1.Controls.Add(this.textBox_Filter);
            this.panel1.Controls.Add(this.button_ClearFilter);
            this.panel1.Controls.Add(this.button_Columns);
            this.panel1.Controls.Add(this.dataGridView_Results);
            this.panel1.Controls.Add(this.button_Previous);
            this.panel1.Controls.Add(this.button_Next);
            this.panel1.Controls.Add(this.button_MapResults);
            this.panel1.Controls.Add(this.label_DefineDatabase);
            this.panel1.Controls.Add(this.label_Connection);
            this.panel1.Controls.Add(this.label_Table);
            this.panel1.Controls.Add(this.label_Search);
            this.panel1.Controls.Add(this.label_Results);
            this.panel1.Controls.Add(this.label_ShownRecords);
            this.panel1.Controls.Add(this.panel2);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.MinimumSize = new System.Drawing.Size(0, 400);
            this.panel1.Name = "panel1";
            this.panel1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseMove);
            // 
            // label_Dividor1
            // 
            resources.ApplyResources(this.label_Dividor1, "label_Dividor1");
            this.label_Dividor1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label_Dividor1.Name = "label_Dividor1";
            // 
            // button_Configuration
            // 
            resources.ApplyResources(this.button_Configuration, "button_Configuration");
            this.button_Configuration.Image = global::DatabaseLinker.Properties.Resources.ConfigureConnection;
            this.button_Configuration.Name = "button_Configuration";
            this.toolTip1.SetToolTip(this.button_Configuration, resources.GetString("button_Configuration.ToolTip"));
            this.button_Configuration.UseVisualStyleBackColor = true;
            this.button_Configuration.Click += new System.EventHandler(this.button_Configuration_Click);
            // 
            // button_AddConnection
            // 
            resources.ApplyResources(this.button_AddConnection, "button_AddConnection");
            this.button_AddConnection.Image = global::DatabaseLinker.Properties.Resources.AddConnection;
            this.button_AddConnection.Name = "button_AddConnection";
            this.toolTip1.SetToolTip(this.button_AddConnection, resources.GetString("button_AddConnection.ToolTip"));
            this.button_AddConnection.UseVisualStyleBackColor = true;
            this.button_AddConnection.Click += new System.EventHandler(this.button_AddConnection_Click);
            // 
            // textBox_Query
            // 
            this.textBox_Query.AcceptsReturn = true;
            resources.ApplyResources(this.textBox_Query, "textBox_Query");
            this.textBox_Query.ForeColor = global::DatabaseLinker.TaskPane.__inactiveText;
            this.textBox_Query.Name = "textBox_Query";
            this.textBox_Query.Tag = "TaskPaneQuery";
            this.textBox_Query.Leave += new System.EventHandler(this.textBox_Leave);
            this.textBox_Query.KeyUp += new System.Windows.Forms.KeyEventHandler(this.textBox_Query_KeyUp);
            this.textBox_Query.Enter += new System.EventHandler(this.textBox_Enter);
            // 
            // button_RunQuery
            // 
            resources.ApplyResources(this.button_RunQuery, "button_RunQuery");
            this.button_RunQuery.Image = global::DatabaseLinker.Properties.Resources.Search;
            this.button_RunQuery.Name = "button_RunQuery";
            this.toolTip1.SetToolTip(this.button_RunQuery, resources.GetString("button_RunQuery.ToolTip"));
            this.button_RunQuery.UseVisualStyleBackColor = true;
            this.button_RunQuery.Click += new System.EventHandler(this.button_RunQuery_Click);
            // 
            // button_ClearFilter
            // 
            resources.ApplyResources(this.button_ClearFilter, "button_ClearFilter");
            this.button_ClearFilter.Image = global::DatabaseLinker.Properties.Resources.Filter;
            this.button_ClearFilter.Name = "button_ClearFilter";
            this.toolTip1.SetToolTip(this.button_ClearFilter, resources.GetString("button_ClearFilter.ToolTip"));
            this.button_ClearFilter.UseVisualStyleBackColor = true;
            this.button_ClearFilter.Click += new System.EventHandler(this.button_ClearFilter_Click);
            // 
            // button_Columns
            // 
            resources.ApplyResources(this.button_Columns, "button_Columns");
            this.button_Columns.Image = global::DatabaseLinker.Properties.Resources.Columns;
            this.button_Columns.Name = "button_Columns";
            this.toolTip1.SetToolTip(this.button_Columns, resources.GetString("button_Columns.ToolTip"));
            this.button_Columns.UseVisualStyleBackColor = true;
            this.button_Columns.Click += new System.EventHandler(this.button_Columns_Click);
            // 
            // dataGridView_Results
            // 
            this.dataGridView_Results.AllowUserToAddRows = false;
            this.dataGridView_Results.AllowUserToDeleteRows = false;
            this.dataGridView_Results.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridView_Results, "dataGridView_Results");
            this.dataGridView_Results.BackgroundColor = System.Drawing.SystemColors.Window;
            this.dataGridView_Results.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridView_Results.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.dataGridView_Results.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Results.Name = "dataGridView_Results";
            this.dataGridView_Results.ReadOnly = true;
            this.dataGridView_Results.RowHeadersVisible = false;
            this.dataGridView_Results.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_Results.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridView_Results_MouseDown);
            this.dataGridView_Results.MouseMove += new System.Windows.Forms.MouseEventHandler(this.dataGridView_Results_MouseMove);
            this.dataGridView_Results.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGridView_Results_MouseUp);
            // 
            // button_Previous
            // 
            resources.ApplyResources(this.button_Previous, "button_Previous");
            this.button_Previous.Image = global::DatabaseLinker.Properties.Resources.Previous;
            this.button_Previous.Name = "button_Previous";
            this.toolTip1.SetToolTip(this.button_Previous, resources.GetString("button_Previous.ToolTip"));
            this.button_Previous.UseVisualStyleBackColor = true;
            this.button_Previous.Click += new System.EventHandler(this.button_Previews_Click);
            // 
            // button_Next
            // 
            resources.ApplyResources(this.button_Next, "button_Next");
            this.button_Next.Image = global::DatabaseLinker.Properties.Resources.Next;
            this.button_Next.Name = "button_Next";
            this.toolTip1.SetToolTip(this.button_Next, resources.GetString("button_Next.ToolTip"));
            this.button_Next.UseVisualStyleBackColor = true;
            this.button_Next.Click += new System.EventHandler(this.button_Next_Click);
            // 
            // button_MapResults
            // 
            resources.ApplyResources(this.button_MapResults, "button_MapResults");
            this.button_MapResults.Image = global::DatabaseLinker.Properties.Resources.AddToMap;
            this.button_MapResults.Name = "button_MapResults";
            this.button_MapResults.UseVisualStyleBackColor = true;
            this.button_MapResults.Click += new System.EventHandler(this.button_MapResults_Click);
            // 
            // label_DefineDatabase
            // 
            resources.ApplyResources(this.label_DefineDatabase, "label_DefineDatabase");
            this.label_DefineDatabase.Name = "label_DefineDatabase";
            // 
            // label_Search
            // 
            resources.ApplyResources(this.label_Search, "label_Search");
            this.label_Search.AutoEllipsis = true;
            this.label_Search.Name = "label_Search";
            // 
            // label_ShownRecords
            // 
            resources.ApplyResources(this.label_ShownRecords, "label_ShownRecords");
            this.label_ShownRecords.Name = "label_ShownRecords";
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Controls.Add(this.label_Dividor3);
            this.panel2.Name = "panel2";
            // 
            // label_Dividor3
            // 
            resources.ApplyResources(this.label_Dividor3, "label_Dividor3");
            this.label_Dividor3.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label_Dividor3.Name = "label_Dividor3";
            // 
            // contextMenuStrip5
            // 
            this.contextMenuStrip5.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToMapToolStripMenuItem,
            this.addToCentralTopicToolStripMenuItem,
            this.addToNewMapToolStripMenuItem});
            this.contextMenuStrip5.Name = "contextMenuStrip5";
            resources.ApplyResources(this.contextMenuStrip5, "contextMenuStrip5");
            this.contextMenuStrip5.Opening += new System.ComponentModel.CancelEventHandler(this.resultsContextMenuStrip_Opening);
            // 
            // addToMapToolStripMenuItem
            // 
            this.addToMapToolStripMenuItem.Name = "addToMapToolStripMenuItem";
            resources.ApplyResources(this.addToMapToolStripMenuItem, "addToMapToolStripMenuItem");
            // 
            // addToCentralTopicToolStripMenuItem
            // 
            this.addToCentralTopicToolStripMenuItem.Name = "addToCentralTopicToolStripMenuItem";
            resources.ApplyResources(this.addToCentralTopicToolStripMenuItem, "addToCentralTopicToolStripMenuItem");
            // 
            // addToNewMapToolStripMenuItem
            // 
            this.addToNewMapToolStripMenuItem.Name = "addToNewMapToolStripMenuItem";
            resources.ApplyResources(this.addToNewMapToolStripMenuItem, "addToNewMapToolStripMenuItem");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addSelectedToolStripMenuItem,
            this.selectionCurrentTopicToolStripMenuItem,
            this.selectionCentralTopicToolStripMenuItem,
            this.selectionNewMapToolStripMenuItem,
            this.toolStripSeparator1,
            this.addAllToolStripMenuItem,
            this.allCurrentTopicToolStripMenuItem,
            this.allCentralTopicToolStripMenuItem,
            this.allNewMapToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowItemToolTips = false;
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.addToMapcontextMenuStrip_Opening);
            // 
            // addSelectedToolStripMenuItem
            // 
            resources.ApplyResources(this.addSelectedToolStripMenuItem, "addSelectedToolStripMenuItem");
            this.addSelectedToolStripMenuItem.Name = "addSelectedToolStripMenuItem";
            this.addSelectedToolStripMenuItem.Tag = global::DatabaseLinker.Properties.Resources.StringsConnectionHelpExcel;
            // 
            // selectionCurrentTopicToolStripMenuItem
            // 
            resources.ApplyResources(this.selectionCurrentTopicToolStripMenuItem, "selectionCurrentTopicToolStripMenuItem");
            this.selectionCurrentTopicToolStripMenuItem.Name = "selectionCurrentTopicToolStripMenuItem";
            this.selectionCurrentTopicToolStripMenuItem.Tag = "selection";
            this.selectionCurrentTopicToolStripMenuItem.Click += new System.EventHandler(this.currentTopicToolStripMenuItem_Click);
            // 
            // selectionCentralTopicToolStripMenuItem
            // 
            this.selectionCentralTopicToolStripMenuItem.Name = "selectionCentralTopicToolStripMenuItem";
            resources.ApplyResources(this.selectionCentralTopicToolStripMenuItem, "selectionCentralTopicToolStripMenuItem");
            this.selectionCentralTopicToolStripMenuItem.Tag = "selection";
            this.selectionCentralTopicToolStripMenuItem.Click += new System.EventHandler(this.centralTopicToolStripMenuItem_Click);
            // 
            // selectionNewMapToolStripMenuItem
            // 
            this.selectionNewMapToolStripMenuItem.Name = "selectionNewMapToolStripMenuItem";
            resources.ApplyResources(this.selectionNewMapToolStripMenuItem, "selectionNewMapToolStripMenuItem");
            this.selectionNewMapToolStripMenuItem.Tag = "selection";
            this.selectionNewMapToolStripMenuItem.Click += new System.EventHandler(this.newMapToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // addAllToolStripMenuItem
            // 
            resources.ApplyResources(this.addAllToolStripMenuItem, "addAllToolStripMenuItem");
            this.addAllToolStripMenuItem.Name = "addAllToolStripMenuItem";
            this.addAllToolStripMenuItem.Tag = global::DatabaseLinker.Properties.Resources.StringsConnectionHelpExcel;
            // 
            // allCurrentTopicToolStripMenuItem
            // 
            this.allCurrentTopicToolStripMenuItem.Name = "allCurrentTopicToolStripMenuItem";
            resources.ApplyResources(this.allCurrentTopicToolStripMenuItem, "allCurrentTopicToolStripMenuItem");
            this.allCurrentTopicToolStripMenuItem.Tag = "all";
            this.allCurrentTopicToolStripMenuItem.Click += new System.EventHandler(this.currentTopicToolStripMenuItem_Click);
            // 
            // allCentralTopicToolStripMenuItem
            // 
            this.allCentralTopicToolStripMenuItem.Name = "allCentralTopicToolStripMenuItem";
            resources.ApplyResources(this.allCentralTopicToolStripMenuItem, "allCentralTopicToolStripMenuItem");
            this.allCentralTopicToolStripMenuItem.Tag = "all";
            this.allCentralTopicToolStripMenuItem.Click += new System.EventHandler(this.centralTopicToolStripMenuItem_Click);
            // 
            // allNewMapToolStripMenuItem
            // 
            this.allNewMapToolStripMenuItem.Name = "allNewMapToolStripMenuItem";
            resources.ApplyResources(this.allNewMapToolStripMenuItem, "allNewMapToolStripMenuItem");
            this.allNewMapToolStripMenuItem.Tag = "all";
            this.allNewMapToolStripMenuItem.Click += new System.EventHandler(this.newMapToolStripMenuItem_Click);
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            resources.ApplyResources(this.contextMenuStrip2, "contextMenuStrip2");
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TaskPane";
            this.VisibleChanged += new System.EventHandler(this.TaskPane_VisibleChanged);
            this.contextMenuStrip4.ResumeLayout(false);
            this.contextMenuStrip3.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Results)).EndInit();
            this.panel2.ResumeLayout(false);
            this.contextMenuStrip5.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Replaces designer texts and colours with values from the string resources and the host's
        /// form colour, with layout suspended during the changes.
        /// </summary>
        private void InitializeRessources()
        {
            this.panel1.SuspendLayout();
            this.SuspendLayout();

            this.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorForm));
            this.label_Dividor1.BackColor = Color.FromArgb(192, 192, 192);
            this.label_Dividor2.BackColor = Color.FromArgb(192, 192, 192);
            this.label_Dividor3.BackColor = Color.FromArgb(192, 192, 192);

            // Initial placeholders, matching the inactive colour the designer gives both boxes.
            this.textBox_Filter.Text = Properties.Resources.TaskPaneFilter;
            this.textBox_Query.Text = Properties.Resources.TaskPaneQuery;
            this.label_Results.Text = Properties.Resources.TaskPaneShowResults;
            this.label_Connection.Text = Properties.Resources.TaskPaneSelectConnection;
            this.label_Table.Text = Properties.Resources.TaskPaneSelectTable;
            this.label_DefineDatabase.Text = Properties.Resources.TaskPaneDefineDatabase;
            this.label_Search.Text = Properties.Resources.TaskPaneSearch;
            this.button_MapResults.Text = Properties.Resources.TaskPaneAddToMap;
            this.addAllToolStripMenuItem.Text = Properties.Resources.TaskPaneAddToMapAll;
            this.addSelectedToolStripMenuItem.Text = Properties.Resources.TaskPaneAddToMapSelection;
            this.allNewMapToolStripMenuItem.Text = Properties.Resources.TaskPaneAddToMapNewMap;
            this.allCentralTopicToolStripMenuItem.Text = Properties.Resources.TaskPaneAddToMapCentralTopic;
            this.allCurrentTopicToolStripMenuItem.Text = Properties.Resources.TaskPaneAddToMapCurrentTopic;
            this.selectionNewMapToolStripMenuItem.Text = Properties.Resources.TaskPaneAddToMapNewMap;
            this.selectionCentralTopicToolStripMenuItem.Text = Properties.Resources.TaskPaneAddToMapCentralTopic;
            this.selectionCurrentTopicToolStripMenuItem.Text = Properties.Resources.TaskPaneAddToMapCurrentTopic;
            this.toolTip1.SetToolTip(this.button_RunQuery, Properties.Resources.TaskPaneRunQuery);
            this.toolTip1.SetToolTip(this.button_Configuration, Properties.Resources.TaskPaneConfigureConnection);
            this.toolTip1.SetToolTip(this.button_AddConnection, Properties.Resources.TaskPaneAddConnection);
            this.toolTip1.SetToolTip(this.button_Columns, Properties.Resources.TaskPaneColumns);
            this.toolTip1.SetToolTip(this.button_ClearFilter, Properties.Resources.TaskPaneClearFilter);
            this.toolTip1.SetToolTip(this.button_Next, String.Format(Properties.Resources.TaskPaneNext, _shownResults));
            this.toolTip1.SetToolTip(this.button_Previous, String.Format(Properties.Resources.TaskPanePrevious, _shownResults));

            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #region [...] designer fields
        /// <summary>
        /// contextMenuStrip1 holds the add-to-map items, contextMenuStrip2 is filled with column
        /// items by RefreshColumns, and contextMenuStrip3 and contextMenuStrip4 hold the table and
        /// connection refresh items.
        /// </summary>
        private IContainer components;
        private TextBox textBox_Filter;
        private Label label_Results;
        private Label label_Dividor2;
        private Label label_Connection;
        private ComboBox comboBox_Connection;
        private Label label_Table;
        private ComboBox comboBox_Table;
        private Panel panel1;
        private DataGridView dataGridView_Results;
        private Button button_MapResults;
        private ContextMenuStrip contextMenuStrip1;
        private TextBox textBox_Query;
        private Button button_RunQuery;
        private Button button_Next;
        private Button button_Previous;
        private Button button_Columns;
        private Button button_ClearFilter;
        private ContextMenuStrip contextMenuStrip2;
        private Label label_ShownRecords;
        private ToolStripMenuItem addSelectedToolStripMenuItem;
        private ToolStripMenuItem selectionCurrentTopicToolStripMenuItem;
        private ToolStripMenuItem selectionCentralTopicToolStripMenuItem;
        private ToolStripMenuItem selectionNewMapToolStripMenuItem;
        private ToolStripMenuItem addAllToolStripMenuItem;
        private ToolStripMenuItem allCurrentTopicToolStripMenuItem;
        private Button button_AddConnection;
        private Button button_Configuration;
        private Label label_Search;
        private ToolTip toolTip1;
        private ToolStripMenuItem allCentralTopicToolStripMenuItem;
        private ToolStripMenuItem allNewMapToolStripMenuItem;
        private Label label_Dividor1;
        private Label label_DefineDatabase;
        private ContextMenuStrip contextMenuStrip4;
        private ToolStripMenuItem refreshToolStripMenuItem1;
        private ContextMenuStrip contextMenuStrip3;
        private ToolStripMenuItem refreshToolStripMenuItem;
        private ContextMenuStrip contextMenuStrip5;
        private ToolStripMenuItem addToMapToolStripMenuItem;
        private ToolStripMenuItem addToCentralTopicToolStripMenuItem;
        private ToolStripMenuItem addToNewMapToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private Panel panel2;
        private Label label_Dividor3;
        #endregion
    }
}
