using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Elnerex;
using Elnerex.MindManager.Interop;
using Elnerex.MindManager;

namespace DatabaseLinker
{
    internal partial class DialogBusinessTypes : Form
    {
        #region Constants
        private const int __helpIdDialogBusinessType = 151691;
        #endregion

        #region Fields
        private readonly Elnerex.MindManager.Interop.Application _application;
        #endregion

        #region Constructor
        /// <summary>
        /// Default constructor of the <see cref="DialogBusinessTypes"/> class.
        /// </summary>
        public DialogBusinessTypes()
        {
            InitializeComponent();
            InitializeRessources();
            this._application = Component.application;
            this.Initialize();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Determines if this dialog is enabled for creating a business type inside mindmanager or not.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                Topic topic = Component.application.ActiveDocument.Selection.PrimaryTopic;
                return BusinessType.CheckConnection(topic, false);
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Initializes the form.
        /// </summary>
        private void Initialize()
        {
            Topic topic = Component.application.ActiveDocument.Selection.PrimaryTopic;
            this.checkBox_Save.Enabled = Utility.GetKey(DatabaseLinker.RegistryAllowEditConnections);
            foreach (CustomProperty customProperty in topic.DataContainer.CustomProperties.CustomPropertyCollection)
                this.checkedListBox_Properties.Items.Add(customProperty.CustomPropertyName, customProperty.Basic);
            this.textBox_TopicText.Text = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTitle);
        }

        /// <summary>
        /// Gets a list of all basic attributes.
        /// </summary>
        private DataColumn[] GetBasicColumns()
        {
            DataColumn[] columns = new DataColumn[this.checkedListBox_Properties.CheckedItems.Count];
            for (int index = 0; index < columns.Length; index++)
                columns[index] = new DataColumn(this.checkedListBox_Properties.CheckedItems[index].ToString());
            return columns;
        }

        /// <summary>
        /// Saves a <see cref="Topic"/> for editing in a <see cref="Connection"/>-Object.
        /// </summary>
        /// <param name="topic">The topic to save.</param>
        private void SaveTopicInConfiguration(Topic topic)
        {
            Connection connection = Connection.GetConnection(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
            string tableName = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTable);
            string text = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTitle);

            // remove all elements of "tableName"
            for (int index = 0; index < connection.Columns.Count; index++)
                if (connection.Columns[index].tableName == tableName)
                    connection.Columns.Remove(connection.Columns[index--]);
            for (int index = 0; index < connection.TopicTitles.Count; index++)
                if (connection.TopicTitles[index].tableName == tableName)
                    connection.TopicTitles.Remove(connection.TopicTitles[index--]);

            // add all columns
            foreach (CustomProperty customProperty in topic.DataContainer.CustomProperties.CustomPropertyCollection)
            {
                Column column = new Column();
                column.basic = customProperty.Basic;
                column.header = text.Contains("[" + customProperty.CustomPropertyName + "]");
                column.columnName = customProperty.CustomPropertyName;
                column.tableName = tableName;
                if (column.basic || column.header)
                    connection.Columns.Add(column);
            }
            connection.TopicTitles.Add(new TopicTitle(tableName, text));
            Connection.SaveConnection(connection, Utility.UserDir + DatabaseLinker.FolderConnection + @"\" + connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConnection); // save file
        }

        /// <summary>
        /// Changes the business type of all topics inside the client with the provided fields.
        /// </summary>
        /// <param name="document">The document to change.</param>
        /// <param name="oldUri">The old business type instance.</param>
        /// <param name="newUri">The new business type instance.</param>
        /// <param name="topicText">The topic text.</param>
        private void ChangeBusinessType(Document document, string oldUri, string newUri, string topicText)
        {
            List<Topic> topics = new List<Topic>();
            foreach (Topic topic in document.Range(MmRange.mmRangeClientTopics, true))
                topics.Add(topic);
            this.ChangeBusinessType(topics, oldUri, newUri, topicText);
        }

        /// <summary>
        /// Changes the business type of a topic while keeping all other properties and text.
        /// </summary>
        /// <param name="topic">The topic to change.</param>
        /// <param name="oldUri">The old business type instance.</param>
        /// <param name="newUri">The new business type instance.</param>
        /// <param name="topicText">The topic text.</param>
        private void ChangeBusinessType(Topic topic, string oldUri, string newUri, string topicText)
        {
            List<Topic> topics = new List<Topic>();
            topics.Add(topic);
            this.ChangeBusinessType(topics, oldUri, newUri, topicText);
        }

        /// <summary>
        /// Changes the business type of a list of <see cref="Topic"/>s while keeping all other properties and text.
        /// </summary>
        /// <param name="topics">The list of <see cref="Topic"/>s to change.</param>
        /// <param name="oldUri">The old business type instance.</param>
        /// <param name="newUri">The new business type instance.</param>
        /// <param name="topicText">The topic text.</param>
        private void ChangeBusinessType(List<Topic> topics, string oldUri, string newUri, string topicText)
        {
            Selection selection = this._application.ActiveDocument.Selection;
            selection.RemoveAll();
            foreach (Topic topic in topics)
                if (topic.BusinessTopic.BusinessTypeUri == oldUri)
                {
                    bool shouldSelect = false;
                    string oldText = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeTitle);
                    if (oldText != topicText)
                    {
                        // update text
                        topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeTitle, topicText);
                        // get table
                        DataTable table = Utility.GetTable(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeData));
                        // get count
                        int count = 1;
                        if (topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(DatabaseLinker.AttributeCount))
                            count = Convert.ToInt32(topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeCount));
                        // replace variables
                        string displayText = topicText;
                        foreach (CustomProperty customProperty in topic.DataContainer.CustomProperties.CustomPropertyCollection)
                            if (displayText.Contains("[" + customProperty.CustomPropertyName + "]"))
                                displayText = displayText.Replace("[" + customProperty.CustomPropertyName + "]", table.Rows[0][customProperty.CustomPropertyName].ToString());
                        // set count
                        topic.Text = count > 1 ? (displayText + " (" + count.ToString() + ")") : displayText;
                        shouldSelect = true;
                    }
                    if (oldUri != newUri)
                    {
                        ControlStrips.RemoveControlStrip(topic, oldUri);
                        topic.GetAttributes(DatabaseLinker.Uri).DeleteAttribute(DatabaseLinker.AttributeExists);
                        topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri, newUri);
                        topic.BusinessTopic.BusinessTypeUri = newUri;
                        shouldSelect = true;
                    }
                    if (shouldSelect)
                        selection.Add(topic);
                }
        }
        #endregion

        #region Eventhandling
        /// <summary>
        /// Occours when the 'OK'-Button is clicked.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            Topic topic = Component.application.ActiveDocument.Selection.PrimaryTopic;
            string topicText = this.textBox_TopicText.Text;
            string oldBusinessType = topic.BusinessTopic.BusinessTypeUri;
            string newBusinessType = BusinessType.CreateBusinessTypeUri(topic, this.GetBasicColumns(), true);
            if (newBusinessType != oldBusinessType)
                BusinessType.AddBusinessType(newBusinessType, topic, this.GetBasicColumns(), false);
            if (this.checkBox_ChangeForAll.Checked)
                this.ChangeBusinessType(this._application.ActiveDocument, oldBusinessType, newBusinessType, topicText);
            else
                this.ChangeBusinessType(topic, oldBusinessType, newBusinessType, topicText);
            if (this.checkBox_Save.Checked)
                this.SaveTopicInConfiguration(topic);
        }

        /// <summary>
        /// Occours when the form should get some help.
        /// </summary>
        void DialogBusinessTypes_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            this._application.ShowHelp(__helpIdDialogBusinessType);
        }
        #endregion
    }
}
