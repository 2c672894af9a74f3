/*
 * Modal dialog that asks for a location: the caller passes the current value, shows the form and
 * reads Url after it closes, with OK and Cancel returning the matching DialogResult. Designer
 * setup comes from resources, then InitializeRessources swaps in the host's colours and localized
 * texts.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    // - Elnerex MindManager - Windows Application
    
    internal class DialogServerUrl : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private Button button_OK;
        private TextBox textBox_Location;
        private Label label_Dividor1;
        private Label label_Location;
        private Button button_Cancel;

        #region PUBLIC MEMBERS

        /// <summary>
        /// Read after the dialog closes; it returns the text box as typed, without trimming or
        /// checking.
        /// </summary>
        public string Url
        {
            get { return textBox_Location.Text; }
        }
        #endregion

        #region CONSTRUCTORS
        public DialogServerUrl(string url)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            InitializeRessources();
            // Set after both initialisers so that, when the text changes, TextChanged sets the OK
            // button's state for the given value.
            textBox_Location.Text = url;

        }
        #endregion


        private void textBox_Location_TextChanged(object sender, EventArgs e)
        {
            // OK stays disabled while the box is empty; whitespace alone still enables it.
            button_OK.Enabled = textBox_Location.Text != string.Empty;
        }

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogServerUrl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label_Location = new System.Windows.Forms.Label();
            this.textBox_Location = new System.Windows.Forms.TextBox();
            this.label_Dividor1 = new System.Windows.Forms.Label();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.textBox_Location);
            this.panel1.Controls.Add(this.label_Location);
            this.panel1.Controls.Add(this.label_Dividor1);
            this.panel1.Controls.Add(this.button_OK);
            this.panel1.Controls.Add(this.button_Cancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label_Location
            // 
            resources.ApplyResources(this.label_Location, "label_Location");
            this.label_Location.Name = "label_Location";
            // 
            // textBox_Location
            // 
            resources.ApplyResources(this.textBox_Location, "textBox_Location");
            this.textBox_Location.Name = "textBox_Location";
            this.textBox_Location.TextChanged += new System.EventHandler(this.textBox_Location_TextChanged);
            // 
            // label_Dividor1
            // 
            resources.ApplyResources(this.label_Dividor1, "label_Dividor1");
            this.label_Dividor1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label_Dividor1.Name = "label_Dividor1";
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // DialogServerUrl
            // 
            this.AcceptButton = this.button_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogServerUrl";
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
        private void InitializeRessources()
        {
            panel1.SuspendLayout();
            this.SuspendLayout();

            // Colours come from the host's task pane palette so the dialog matches it; the texts
            // override those from the designer resources.
            this.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmTaskPaneBackgroundColor));
            this.label_Dividor1.BackColor = ColorTranslator.FromWin32(Component.application.Utilities.GetSystemColor(MmSystemColor.mmClusterDividerLine));
            this.button_Cancel.Text = Resources.DialogServerUrlCancel;
            this.button_OK.Text = Resources.DialogServerUrlOk;
            this.label_Location.Text = Resources.DialogServerUrlLocation;
            this.Text = Resources.DialogServerUrlTitle;

            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
