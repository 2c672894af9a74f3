/*
 * Localizes the business-type dialog and matches the host's colors: the form background and
 * divider take the host's 3D face and shadow system colors, and all control texts, the tool tip
 * and the title come from resource strings.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Elnerex.MindManager.Interop;

namespace DatabaseLinker
{
    partial class DialogBusinessTypes
    {
        #region Private Methods
        /// <summary>
        /// Must run after InitializeComponent, which creates every control touched here; the
        /// constructor calls them in that order.
        /// </summary>
        private void InitializeRessources()
        {
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // The host returns Win32 color values, which ColorTranslator.FromWin32 converts to
            // .NET colors.
            this.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmColor3DFace));
            this.label_Dividor1.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmColor3DShadow));
            this.checkBox_ChangeForAll.Text = Properties.Resources.DialogBusinessTypeChangeForAll;
            this.checkBox_Save.Text = Properties.Resources.DialogBusinessTypeSave;
            this.button_OK.Text = Properties.Resources.DialogBusinessTypeOk;
            this.button_Cancel.Text = Properties.Resources.DialogBusinessTypeCancel;
            this.label_Properties.Text = Properties.Resources.DialogBusinessTypeProperties;
            this.label_TopicText.Text = Properties.Resources.DialogBusinessTypeTopicText;
            this.Text = Properties.Resources.DialogBusinessTypeTitle;
            this.toolTip1.SetToolTip(this.pictureBox_Information, Properties.Resources.DialogBusinessTypeChangeForAllToolTip);
            // Layout stayed suspended while texts changed, so it is recalculated once here instead
            // of after each assignment.
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
