/*
 * Collects the settings for a new database connection and adds it to the shared connection list.
 * The constructor builds the controls, applies host colors and localized texts, then fills the
 * schema type list and selects its first entry, which sets the help text and the Browse state.
 * Text edits and schema changes recompute whether OK is allowed. Opening the database list queries
 * the server through DataLayer with a temporary connection. OK builds and adds the connection,
 * stores the user name and password apart from it, then sorts and refreshes the shared connection
 * lists before the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    internal partial class DialogConnections : Form
    {
        #region Constructor

        public DialogConnections()
        {
            // InitializeComponent creates every control the next two calls dereference, so it has
            // to run first.
            InitializeComponent();
            InitializeRessources();

            // If there are no schema types, nothing is selected and OK stays disabled because
            // SelectedItem is null.
            Initialize();
        }

        #endregion

        #region Initialization

        void InitializeRessources()
        {
            // Layout is suspended so the many text and color changes below cause a single layout
            // pass at the end.
            panel1.SuspendLayout();
            this.SuspendLayout();

            // The host returns a Win32 color value, which ColorTranslator.FromWin32 turns into a
            // Color.
            this.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorDialogBackground));
            label_Dividor1.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorDialogDivider));

            label_SchemaType.Text = Properties.Resources.DialogConnectionsSchemaType;
            label_Server.Text = Properties.Resources.DialogConnectionsServer;
            button_Browse.Text = Properties.Resources.DialogConnectionsBrowse;
            label_Database.Text = Properties.Resources.DialogConnectionsDatabase;
            label_Name.Text = Properties.Resources.DialogConnectionsName;
            label_Username.Text = Properties.Resources.DialogConnectionsUsername;
            label_Password.Text = Properties.Resources.DialogConnectionsPassword;
            button_OK.Text = Properties.Resources.DialogConnectionsOk;
            button_Cancel.Text = Properties.Resources.DialogConnectionsCancel;
            this.Text = Properties.Resources.DialogConnectionsTitle;

            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Lists the loaded schema types; selecting the first one fills the help text.
        /// </summary>
        void Initialize()
        {
            // Each schema type is listed by its ToString text, in the order of
            // Component.schemaTypes.
            comboBox_SchemaType.Items.AddRange(Component.schemaTypes.ToArray());
            // Setting SelectedIndex to 0 on an empty list would throw, hence the count check; the
            // assignment also raises SelectedIndexChanged.
            if (comboBox_SchemaType.Items.Count > 0)
                comboBox_SchemaType.SelectedIndex = 0;
        }

        #endregion

        #region UI event handler

        private void comboBox_SchemaType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The list is a DropDownList, so the user can only pick an existing schema type and
            // cannot type one.
            SchemaType schemaType = (SchemaType)comboBox_SchemaType.SelectedItem;
            label_Information.Text = schemaType.informationText;
            // A data source is typed in, there is nothing to browse for.
            button_Browse.Enabled = schemaType.serverType != ServerType.DataSource;
            // Databases listed for the previous schema type no longer apply, so the list is
            // emptied and refilled on the next drop-down.
            comboBox_Database.Items.Clear();
            // Reuses the text handler so OK is re-evaluated for the new selection.
            textBox_TextChanged(sender, e);
        }

        /// <summary>
        /// Shared by the server and name boxes and by the schema type handler; the user name and
        /// password do not affect OK.
        /// </summary>
        private void textBox_TextChanged(object sender, EventArgs e)
        {
            // OK needs a schema type, a name and a server.
            button_OK.Enabled = comboBox_SchemaType.SelectedItem != null && textBox_Name.Text != string.Empty && textBox_Server.Text != string.Empty;
        }

        /// <summary>
        /// The server is a file, a folder or a location, as the schema type's server type asks.
        /// </summary>
        private void button_Browse_Click(object sender, EventArgs e)
        {
            SchemaType schemaType = (SchemaType)comboBox_SchemaType.SelectedItem;

            // ServerType.DataSource, and any other value, has no case and does nothing; Browse is
            // disabled for DataSource anyway.
            switch (schemaType.serverType)
            {
                case ServerType.File:
                    OpenFileDialog fileDialog = new OpenFileDialog();
                    fileDialog.Title = Properties.Resources.DialogConnectionsSelectFile;
                    // Starts the picker from the current server text, so browsing again begins
                    // where the last choice was.
                    fileDialog.FileName = textBox_Server.Text;
                    if (fileDialog.ShowDialog() == DialogResult.OK)
                        textBox_Server.Text = fileDialog.FileName;
                    // A modally shown dialog is not disposed when it closes, so it is disposed
                    // here after its result is read.
                    fileDialog.Dispose();
                    break;
                case ServerType.Folder:
                    FolderBrowserDialog folderDialog = new FolderBrowserDialog();
                    folderDialog.Description = Properties.Resources.DialogConnectionsSelectFolder;
                    folderDialog.SelectedPath = textBox_Server.Text;
                    if (folderDialog.ShowDialog() == DialogResult.OK)
                        textBox_Server.Text = folderDialog.SelectedPath;
                    folderDialog.Dispose();
                    break;
                case ServerType.Server:
                    DialogServerUrl serverDialog = new DialogServerUrl(textBox_Server.Text);
                    if (serverDialog.ShowDialog() == DialogResult.OK)
                        textBox_Server.Text = serverDialog.Url;
                    serverDialog.Dispose();
                    break;
            }
        }

        /// <summary>
        /// Lists the server's databases when the list opens, with the user name and password typed
        /// in this dialog and no database. Schema types without a databases schema info list
        /// nothing. The typed text stays.
        /// </summary>
        private void comboBox_Database_DropDown(object sender, EventArgs e)
        {
            SchemaType schemaType = (SchemaType)comboBox_SchemaType.SelectedItem;
            // The typed text is saved before Items.Clear and put back at the end, so listing
            // databases never replaces what the user entered.
            string database = comboBox_Database.Text;

            comboBox_Database.Items.Clear();
            // An empty server means there is nothing to query, so the list stays empty.
            if (schemaType != null && schemaType[DatabaseLinker.SchemaTypeDatabases] != null && textBox_Server.Text != string.Empty)
            {
                // This connection only carries the server and schema type for the query; it is
                // never added to the connection list.
                Connection connection = new Connection
                {
                    server = textBox_Server.Text,
                    type = schemaType.uri
                };
                DataObject dataObject = new DataObject(connection, schemaType, DatabaseLinker.SchemaTypeDatabases);
                dataObject.username = textBox_Username.Text;
                dataObject.password = textBox_Password.Text;

                // The query runs synchronously on the UI thread, so the wait cursor shows while
                // the dialog is blocked.
                Cursor = Cursors.WaitCursor;
                object[] databases = DataLayer.GetSchemaWithRestrictions(dataObject);
                Cursor = Cursors.Default;

                // A null result leaves the list empty.
                if (databases != null)
                    comboBox_Database.Items.AddRange(databases);
            }
            comboBox_Database.Text = database;
        }

        /// <summary>
        /// Adds and saves the new connection, keeps its credentials in the registry under the uri
        /// without "UriConnection.", and refreshes the connection lists.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            // Not null here, since OK is enabled only while a schema type is selected.
            SchemaType schemaType = (SchemaType)comboBox_SchemaType.SelectedItem;
            Connection connection = new Connection
            {
                name = textBox_Name.Text,
                server = textBox_Server.Text,
                database = comboBox_Database.Text,
                type = schemaType.uri,
                uri = DatabaseLinker.UriConnection + "." + Utility.CreateHash(textBox_Name.Text + textBox_Server.Text + DateTime.Now.Ticks.ToString())
            };

            // AddConnection appends " 1" to a name already taken.
            Connection.AddConnection(connection, true);

            string key = connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty);
            // The connection itself holds no user name or password; they are stored only under
            // this key.
            Utility.SaveInReg(key, DatabaseLinker.RegistryUsername, textBox_Username.Text);
            Utility.SaveInReg(key, DatabaseLinker.RegistryPassword, textBox_Password.Text);

            // Sorting after AddConnection puts the new entry in its sorted place before the
            // refresh shows it.
            Component.connections.Sort();

            // The dialog closes after this handler because button_OK carries DialogResult.OK.
            Component.UpdateConnections();
        }

        #endregion
    }
}
