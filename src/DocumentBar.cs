using System;
using System.Drawing;
using System.Windows.Forms;
using Elnerex;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    /// <summary>
    /// The bar shown beside a configuration map. Each button works on the active document's
    /// selection and writes exactly the marks that ConfigurationMap reads when the map is saved.
    /// </summary>
    internal partial class DocumentBar : UserControl
    {
        public DocumentBar()
        {
            InitializeComponent();
            InitializeRessources();
        }

        void InitializeRessources()
        {
            this.SuspendLayout();

            this.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmSystemColorForm));

            label_Caption.Text = Properties.Resources.DocumentBarCaption;
            button_Table.Text = Properties.Resources.DocumentBarTable;
            button_Basic.Text = Properties.Resources.DocumentBarBasic;
            button_Text.Text = Properties.Resources.DocumentBarText;
            button_Relation.Text = Properties.Resources.DocumentBarRelation;
            button_Verify.Text = Properties.Resources.DocumentBarVerify;
            button_ApplyClose.Text = Properties.Resources.DocumentBarApplyClose;
            this.toolTip1.SetToolTip(this.button_Table, Properties.Resources.DocumentBarTableToolTip);
            this.toolTip1.SetToolTip(this.button_Basic, Properties.Resources.DocumentBarBasicToolTip);
            this.toolTip1.SetToolTip(this.button_Text, Properties.Resources.DocumentBarTextToolTip);
            this.toolTip1.SetToolTip(this.button_Relation, Properties.Resources.DocumentBarRelationToolTip);
            this.toolTip1.SetToolTip(this.button_Verify, Properties.Resources.DocumentBarVerifyToolTip);
            this.toolTip1.SetToolTip(this.button_ApplyClose, Properties.Resources.DocumentBarApplyCloseToolTip);

            this.ResumeLayout(false);
        }

        /// <summary>
        /// The host raises no selection event the bar listens to, so the buttons are enabled for
        /// any configuration map and each click checks the kind of topic selected.
        /// </summary>
        public void UpdateData()
        {
            bool enabled = Component.application.ActiveDocument.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfiguration;

            button_Table.Enabled = enabled;
            button_Basic.Enabled = enabled;
            button_Text.Enabled = enabled;
            button_Relation.Enabled = enabled;
            button_Verify.Enabled = enabled;
            button_ApplyClose.Enabled = enabled;
        }

        /// <summary>
        /// Sets the attribute and adds the strip when the topic lacks the attribute, otherwise
        /// deletes the attribute and removes the strip.
        /// </summary>
        static void ToggleMark(Topic topic, string attribute, string controlStripUri)
        {
            if (topic.GetAttributes(DatabaseLinker.Uri).HasAttribute(attribute))
            {
                topic.GetAttributes(DatabaseLinker.Uri).DeleteAttribute(attribute);
                ControlStrips.RemoveControlStrip(topic, controlStripUri);
            }
            else
            {
                topic.AddControlStripType(controlStripUri);
                topic.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(attribute, true.ToString());
            }
        }

        /// <summary>
        /// Toggles the mark on the selected topic only when it has the given role (table or
        /// column); any other selection is left alone.
        /// </summary>
        static void ToggleSelectedTopic(string role, string attribute, string controlStripUri)
        {
            Topic topic = Component.application.ActiveDocument.Selection.PrimaryTopic;
            if (topic != null && topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == role)
            {
                ToggleMark(topic, attribute, controlStripUri);
            }
            Utility.Release(topic);
        }

        private void button_Table_Click(object sender, EventArgs e)
        {
            ToggleSelectedTopic(DatabaseLinker.UriConfigurationTable, DatabaseLinker.AttributeTableHidden, DatabaseLinker.UriControlStripConfigurationTable);
        }

        private void button_Basic_Click(object sender, EventArgs e)
        {
            ToggleSelectedTopic(DatabaseLinker.UriConfigurationColumn, DatabaseLinker.AttributeColumnBasic, DatabaseLinker.UriControlStripConfigurationBasic);
        }

        private void button_Text_Click(object sender, EventArgs e)
        {
            ToggleSelectedTopic(DatabaseLinker.UriConfigurationColumn, DatabaseLinker.AttributeColumnText, DatabaseLinker.UriControlStripConfigurationTopic);
        }

        /// <summary>
        /// Relates the first selected column topic (primary key) to the second (foreign key). The
        /// callout carries the name SaveConfigurationMap would build from the two ends.
        /// </summary>
        private void button_Relation_Click(object sender, EventArgs e)
        {
            Selection selection = Component.application.ActiveDocument.Selection;
            if (selection.Count == 2)
            {
                Topic primaryTopic = selection[1] as Topic;
                Topic secondaryTopic = selection[2] as Topic;
                if (primaryTopic != null && secondaryTopic != null &&
                    primaryTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationColumn &&
                    secondaryTopic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeUri) == DatabaseLinker.UriConfigurationColumn)
                {
                    string name = string.Format("{0}: {1} -> {2}: {3}", primaryTopic.ParentTopic.Text, primaryTopic.Text, secondaryTopic.ParentTopic.Text, secondaryTopic.Text);
                    Relationship relationship = primaryTopic.AllRelationships.AddToTopic(secondaryTopic, name);
                    relationship.AllCalloutTopics.Add(string.Empty).Text = name;
                    relationship.GetAttributes(DatabaseLinker.Uri).SetAttributeValue(DatabaseLinker.AttributeUri, DatabaseLinker.UriConfigurationRelation);
                    Utility.Release(relationship);
                }
                Utility.Release(primaryTopic);
                Utility.Release(secondaryTopic);
            }
            Utility.Release(selection);
        }

        /// <summary>
        /// Saving raises the host's save event, which writes the configuration through
        /// ConfigurationMap.SaveConfigurationMap.
        /// </summary>
        private void button_Verify_Click(object sender, EventArgs e)
        {
            Component.application.ActiveDocument.Save();
        }

        /// <summary>
        /// Closing raises the host's close event, which disposes the map and this bar.
        /// </summary>
        private void button_ApplyClose_Click(object sender, EventArgs e)
        {
            Component.application.ActiveDocument.Save();
            Component.application.ActiveDocument.Close();
        }
    }
}
