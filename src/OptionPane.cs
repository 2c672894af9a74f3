using System;
using System.Drawing;
using System.Windows.Forms;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    /// <summary>
    /// The add-in's option page; the host shows it by its handle. Component._optionPane_Submit
    /// reads the three option values back.
    /// </summary>
    internal partial class OptionPane : UserControl
    {
        #region Properties

        public int ShownRecords
        {
            get
            { return (int)numericUpDown_ShownRecords.Value; }
        }

        public int ShownRelations
        {
            get
            { return (int)numericUpDown_ShownRelations.Value; }
        }

        public bool ShowTaskPaneTab
        {
            get
            { return checkBox_ShowTaskPaneTab.Checked; }
        }

        #endregion

        #region Constructor

        public OptionPane()
        {
            InitializeComponent();
            InitializeRessources();
        }

        #endregion

        #region Initialization

        void InitializeRessources()
        {
            this.SuspendLayout();

            this.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorDialogBackground));
            label_Dividor1.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorDialogDivider));

            label_ShownRecords.Text = Properties.Resources.OptionPaneShownRecords;
            label_ShownRelations.Text = Properties.Resources.OptionPaneShownRelations;
            checkBox_ShowTaskPaneTab.Text = Properties.Resources.OptionPaneShowTaskPaneTab;
            label_Connections.Text = Properties.Resources.OptionPaneConnections;
            button_Add.Text = Properties.Resources.OptionPaneAdd;
            button_Delete.Text = Properties.Resources.OptionPaneDelete;
            button_Import.Text = Properties.Resources.OptionPaneImport;
            button_Export.Text = Properties.Resources.OptionPaneExport;

            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fills the option values from the loaded settings; the host calls it before it shows the
        /// page.
        /// </summary>
        public void Initialize()
        {
            numericUpDown_ShownRecords.Value = Component.settings.CountShownRecords;
            numericUpDown_ShownRelations.Value = Component.settings.CountShownRelationObjects;
            checkBox_ShowTaskPaneTab.Checked = Component.settings.ShowTaskPaneTab;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Refills the connection list. Calls from other threads are marshalled to the UI thread.
        /// </summary>
        public void UpdateConnections()
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(UpdateConnections));
                return;
            }

            listBox_Connections.Items.Clear();
            listBox_Connections.Items.AddRange(Component.connections.ToArray());

            // Adding, deleting and importing connections follow the same registry key as the
            // ribbon's add command.
            button_Add.Enabled = Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
            button_Import.Enabled = Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
            listBox_Connections_SelectedIndexChanged(listBox_Connections, EventArgs.Empty);
        }

        #endregion

        #region UI event handler

        private void listBox_Connections_SelectedIndexChanged(object sender, EventArgs e)
        {
            button_Delete.Enabled = listBox_Connections.SelectedItem != null && Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
        }

        private void button_Add_Click(object sender, EventArgs e)
        {
            DialogConnections dialog = new DialogConnections();
            dialog.ShowDialog();
        }

        /// <summary>
        /// Removes the selected connection, its file and its registry keys. The file and the keys
        /// are named by the uri without "UriConnection.".
        /// </summary>
        private void button_Delete_Click(object sender, EventArgs e)
        {
            Connection connection = (Connection)listBox_Connections.SelectedItem;
            string key = connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty);

            Component.connections.Remove(connection);
            Utility.DeleteFile(Utility.UserDir + DatabaseLinker.FolderConnection + "\\" + key + DatabaseLinker.ExtensionConnection);
            Utility.RemoveKey(key);

            Component.UpdateConnections();
        }

        private void button_Export_Click(object sender, EventArgs e)
        {
            DialogExport dialog = new DialogExport(Component.application);
            if (dialog.ShowDialog() == DialogResult.OK)
                Configuration.SaveConfiguration(dialog.Configuration, dialog.FileName);
        }

        /// <summary>
        /// Adds and saves the schema types and connections of a configuration file chosen in the
        /// host's file dialog. Schema types come first, so the connections find their type.
        /// </summary>
        private void button_Import_Click(object sender, EventArgs e)
        {
            Elnerex.MindManager.Interop.FileDialog dialog = Component.application.GetFileDialog(MmFileDialogType.mmFileDialogOpen);
            dialog.Reset();

            // Filters are numbered from 1. Deleting at i and then stepping i back keeps deleting
            // the first filter until the count reaches zero.
            for (int i = 1; i <= dialog.Filters.Count; i++)
            {
                dialog.Filters.Delete(i--);
            }

            dialog.ButtonName = Properties.Resources.StringsImportButton;
            dialog.Filters.Add(Properties.Resources.StringsImportExportFilter,
                string.Concat("*", DatabaseLinker.ExtensionConfiguration)
            );
            dialog.AllowMultiSelect = false;
            dialog.PreviewPane = false;
            dialog.Title = Properties.Resources.StringsImport;

            // A non-zero result means the user confirmed a file.
            if (dialog.Show() != 0)
            {
                // Null after a warning when the file cannot be read.
                Configuration configuration = Configuration.LoadConfiguration(dialog.Item);
                if (configuration != null)
                {
                    foreach (SchemaType schemaType in configuration.SchemaTypes)
                    {
                        // serverType and informationText are not in the file.
                        schemaType.UpdateInformation();
                        SchemaType.AddSchemaType(schemaType, true);
                    }

                    foreach (Connection connection in configuration.Connections)
                    {
                        Connection.AddConnection(connection, true);
                    }

                    Component.schemaTypes.Sort();
                    Component.connections.Sort();

                    Component.UpdateConnections();
                }
            }

            Utility.Release(dialog);
        }

        #endregion
    }
}
