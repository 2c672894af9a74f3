/*
 * Lets the user pick saved connections, or open maps whose topics refer to a known connection, and
 * choose a target file. On OK, it collects those connections and their schema types into a
 * Configuration, which the caller reads afterwards together with FileName. Initialize fills both
 * lists once during construction. Each selection change and each file choice decides again whether
 * OK is enabled. The Configuration is filled only in FormClosing, and only when the result is OK.
 * Maps are listed through the nested Document holder, which keeps the central topic text and the
 * guid used later to find the open map again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    partial class DialogExport : Form
    {
        /// <summary>
        /// Help topic id passed to ShowHelp when help is requested.
        /// </summary>
        private const int __helpIdDialogExport = 0x25087;

        #region Variables

        readonly Elnerex.MindManager.Interop.Application _application;
        Configuration _configuration;

        #endregion

        #region Properties

        public Configuration Configuration
        {
            get
            { return _configuration; }
        }

        public string FileName
        {
            get
            { return textBox_Location.Text; }
        }

        #endregion

        public DialogExport(Elnerex.MindManager.Interop.Application application)
        {
            InitializeComponent();
            // Runs after InitializeComponent so the resource texts and host colors replace the
            // designer's values.
            InitializeRessources();

            _application = application;
            _configuration = new Configuration();

            Initialize();
        }

        void InitializeRessources()
        {
            panel1.SuspendLayout();
            this.SuspendLayout();

            this.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorDialogBackground));
            label_Dividor1.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorDialogDivider));

            button_Select.Text = Properties.Resources.DialogExportSelect;
            button_Cancel.Text = Properties.Resources.DialogExportCancel;
            button_OK.Text = Properties.Resources.DialogExportOk;
            label_Maps.Text = Properties.Resources.DialogExportMap;
            label_Connections.Text = Properties.Resources.DialogExportConnection;
            label_Location.Text = Properties.Resources.DialogExportLocation;
            this.Text = Properties.Resources.DialogExportTitle;

            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        void Initialize()
        {
            listBox_Connections.Items.AddRange(Component.connections.ToArray());
            listBox_Connections.Enabled = listBox_Connections.Items.Count > 0;

            foreach (Elnerex.MindManager.Interop.Document document in _application.AllDocuments)
            {
                // Documents whose uri attribute equals UriConfiguration are never offered.
                if (document.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfiguration)
                    continue;

                // Stops at the first topic whose connection uri resolves, so a map is listed once
                // however many linked topics it has. A map whose links all point to unknown
                // connections is left out.
                foreach (Topic topic in document.Range(MmRange.mmRangeAllTopics, true))
                {
                    if (topic.ContainsAttributesNamespace(DatabaseLinker.Uri))
                    {
                        if (Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri)) != null)
                        {
                            listBox_Maps.Items.Add(new Document(document.CentralTopic.Text, document.Guid));
                            break;
                        }
                    }
                }
            }
            listBox_Maps.Enabled = listBox_Maps.Items.Count > 0;
        }

        private void button_Select_Click(object sender, EventArgs e)
        {
            Elnerex.MindManager.Interop.FileDialog dialog = _application.GetFileDialog(MmFileDialogType.mmFileDialogSave);
            dialog.Reset();

            // Removes every existing filter. The collection is indexed from 1, and after Delete(i)
            // the i-- and the loop's i++ cancel out, so index 1 is deleted again until Count
            // reaches 0.
            for (int i = 1; i <= dialog.Filters.Count; i++)
            {
                dialog.Filters.Delete(i--);
            }

            dialog.ButtonName = Properties.Resources.StringsExportButton;
            dialog.Filters.Add(Properties.Resources.StringsImportExportFilter,
                string.Concat("*", DatabaseLinker.ExtensionConfiguration)
            );
            dialog.AllowMultiSelect = false;
            dialog.PreviewPane = false;
            dialog.Title = Properties.Resources.StringsExport;
            dialog.InitialFileName = Properties.Resources.StringsExportFileName + DatabaseLinker.ExtensionConfiguration;

            // A zero result from Show counts as cancel and leaves the location and the OK button
            // as they were.
            if (dialog.Show() != 0)
            {
                textBox_Location.Text = dialog.Item;
                // Either list having a selection enables OK here; unlike
                // listBox_SelectedIndexChanged, the location text is not rechecked.
                button_OK.Enabled = (listBox_Connections.SelectedItems.Count > 0 | listBox_Maps.SelectedItems.Count > 0);
            }
        }

        private void DialogExport_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK close fills the configuration; cancelling or closing the window leaves it
            // empty.
            if (this.DialogResult == DialogResult.OK)
            {
                foreach (Connection connection in listBox_Connections.SelectedItems)
                {
                    _configuration.AddConnection(connection);
                    // The schema type is looked up by the connection's type name and added
                    // alongside each selected connection.
                    _configuration.AddSchemaType(SchemaType.GetSchemaType(connection.type));
                }

                foreach (Document document in listBox_Maps.SelectedItems)
                {
                    Elnerex.MindManager.Interop.Document map = null;
                    // Finds the open map again by guid, because the list item holds only a name
                    // and a guid.
                    foreach (Elnerex.MindManager.Interop.Document doc in _application.AllDocuments)
                    {
                        if (doc.Guid == document.Guid)
                        {
                            map = doc;
                            break;
                        }
                    }

                    foreach (Topic topic in map.Range(MmRange.mmRangeAllTopics, true))
                    {
                        if (topic.ContainsAttributesNamespace(DatabaseLinker.Uri))
                        {
                            // Adds the connection once per topic that refers to it, so a map can
                            // add the same connection several times; a deleted one is skipped.
                            Connection connection = Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
                            if (connection == null) continue;
                            _configuration.AddConnection(connection);
                            _configuration.AddSchemaType(SchemaType.GetSchemaType(connection.type));
                        }
                    }
                }
            }
        }

        private void listBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // OK needs a selection in at least one list and a chosen location; the
            // non-short-circuit & and | evaluate both sides without changing the result.
            button_OK.Enabled = ((listBox_Connections.SelectedItems.Count > 0 | listBox_Maps.SelectedItems.Count > 0) & (textBox_Location.Text != string.Empty));
        }

        #region Help

        private void DialogExport_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            _application.ShowHelp(__helpIdDialogExport);
        }

        #endregion

        /// <summary>
        /// Class for assosiating a name with a uniqe document id!
        /// </summary>
        class Document
        {
            #region private fields -------------------------------------------------------------------
            private String _name;
            private String _guid;
            #endregion -------------------------------------------------------------------------------

            #region public read-only properties ------------------------------------------------------
            public String Guid 
            {
                get { return _guid; }
            }
            #endregion -------------------------------------------------------------------------------

            #region constructors ---------------------------------------------------------------------
            public Document(String name, String guid)
            {
                _name = name;
                _guid = guid;
            }
            #endregion -------------------------------------------------------------------------------

            #region public methods -------------------------------------------------------------------
            /// <summary>
            /// The maps list shows this text: the central topic text, then " - " and a resource
            /// string, so a map titled "Project" appears as "Project - " plus that string.
            /// </summary>
            public override String ToString()
            {
                return _name + " - " + Properties.Resources.StringsAllConnection;
            }
            #endregion -------------------------------------------------------------------------------
        }
    }
}
