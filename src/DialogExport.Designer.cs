namespace DatabaseLinker
{
    partial class DialogExport
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogExport));
            this.panel1 = new System.Windows.Forms.Panel();
            this.listBox_Connections = new System.Windows.Forms.ListBox();
            this.label_Connections = new System.Windows.Forms.Label();
            this.listBox_Maps = new System.Windows.Forms.ListBox();
            this.label_Maps = new System.Windows.Forms.Label();
            this.textBox_Location = new System.Windows.Forms.TextBox();
            this.label_Location = new System.Windows.Forms.Label();
            this.button_Select = new System.Windows.Forms.Button();
            this.label_Dividor1 = new System.Windows.Forms.Label();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.listBox_Connections);
            this.panel1.Controls.Add(this.label_Connections);
            this.panel1.Controls.Add(this.listBox_Maps);
            this.panel1.Controls.Add(this.label_Maps);
            this.panel1.Controls.Add(this.textBox_Location);
            this.panel1.Controls.Add(this.label_Location);
            this.panel1.Controls.Add(this.button_Select);
            this.panel1.Controls.Add(this.label_Dividor1);
            this.panel1.Controls.Add(this.button_OK);
            this.panel1.Controls.Add(this.button_Cancel);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // listBox_Connections
            // 
            resources.ApplyResources(this.listBox_Connections, "listBox_Connections");
            this.listBox_Connections.FormattingEnabled = true;
            this.listBox_Connections.Name = "listBox_Connections";
            this.listBox_Connections.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox_Connections.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            // 
            // label_Connections
            // 
            resources.ApplyResources(this.label_Connections, "label_Connections");
            this.label_Connections.Name = "label_Connections";
            // 
            // listBox_Maps
            // 
            resources.ApplyResources(this.listBox_Maps, "listBox_Maps");
            this.listBox_Maps.FormattingEnabled = true;
            this.listBox_Maps.Name = "listBox_Maps";
            this.listBox_Maps.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox_Maps.SelectedIndexChanged += new System.EventHandler(this.listBox_SelectedIndexChanged);
            // 
            // label_Maps
            // 
            resources.ApplyResources(this.label_Maps, "label_Maps");
            this.label_Maps.Name = "label_Maps";
            // 
            // textBox_Location
            // 
            resources.ApplyResources(this.textBox_Location, "textBox_Location");
            this.textBox_Location.Name = "textBox_Location";
            this.textBox_Location.ReadOnly = true;
            // 
            // label_Location
            // 
            resources.ApplyResources(this.label_Location, "label_Location");
            this.label_Location.Name = "label_Location";
            // 
            // button_Select
            // 
            resources.ApplyResources(this.button_Select, "button_Select");
            this.button_Select.Name = "button_Select";
            this.button_Select.UseVisualStyleBackColor = true;
            this.button_Select.Click += new System.EventHandler(this.button_Select_Click);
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
            // DialogExport
            // 
            this.AcceptButton = this.button_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogExport";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogExport_FormClosing);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.DialogExport_HelpRequested);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label_Connections;
        private System.Windows.Forms.Label label_Maps;
        private System.Windows.Forms.Label label_Location;
        private System.Windows.Forms.Label label_Dividor1;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_Select;
        private System.Windows.Forms.TextBox textBox_Location;
        private System.Windows.Forms.ListBox listBox_Maps;
        private System.Windows.Forms.ListBox listBox_Connections;
    }
}
