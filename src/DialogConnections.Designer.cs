namespace DatabaseLinker
{
    partial class DialogConnections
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.label_SchemaType = new System.Windows.Forms.Label();
            this.comboBox_SchemaType = new System.Windows.Forms.ComboBox();
            this.label_Information = new System.Windows.Forms.Label();
            this.label_Server = new System.Windows.Forms.Label();
            this.textBox_Server = new System.Windows.Forms.TextBox();
            this.button_Browse = new System.Windows.Forms.Button();
            this.label_Database = new System.Windows.Forms.Label();
            this.comboBox_Database = new System.Windows.Forms.ComboBox();
            this.label_Name = new System.Windows.Forms.Label();
            this.textBox_Name = new System.Windows.Forms.TextBox();
            this.label_Username = new System.Windows.Forms.Label();
            this.textBox_Username = new System.Windows.Forms.TextBox();
            this.label_Password = new System.Windows.Forms.Label();
            this.textBox_Password = new System.Windows.Forms.TextBox();
            this.label_Dividor1 = new System.Windows.Forms.Label();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label_SchemaType);
            this.panel1.Controls.Add(this.comboBox_SchemaType);
            this.panel1.Controls.Add(this.label_Information);
            this.panel1.Controls.Add(this.label_Server);
            this.panel1.Controls.Add(this.textBox_Server);
            this.panel1.Controls.Add(this.button_Browse);
            this.panel1.Controls.Add(this.label_Database);
            this.panel1.Controls.Add(this.comboBox_Database);
            this.panel1.Controls.Add(this.label_Name);
            this.panel1.Controls.Add(this.textBox_Name);
            this.panel1.Controls.Add(this.label_Username);
            this.panel1.Controls.Add(this.textBox_Username);
            this.panel1.Controls.Add(this.label_Password);
            this.panel1.Controls.Add(this.textBox_Password);
            this.panel1.Controls.Add(this.label_Dividor1);
            this.panel1.Controls.Add(this.button_OK);
            this.panel1.Controls.Add(this.button_Cancel);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(384, 341);
            this.panel1.TabIndex = 0;
            // 
            // label_SchemaType
            // 
            this.label_SchemaType.AutoSize = true;
            this.label_SchemaType.Location = new System.Drawing.Point(12, 12);
            this.label_SchemaType.Name = "label_SchemaType";
            this.label_SchemaType.TabIndex = 0;
            // 
            // comboBox_SchemaType
            // 
            this.comboBox_SchemaType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_SchemaType.FormattingEnabled = true;
            this.comboBox_SchemaType.Location = new System.Drawing.Point(12, 30);
            this.comboBox_SchemaType.Name = "comboBox_SchemaType";
            this.comboBox_SchemaType.Size = new System.Drawing.Size(360, 21);
            this.comboBox_SchemaType.TabIndex = 1;
            this.comboBox_SchemaType.SelectedIndexChanged += new System.EventHandler(this.comboBox_SchemaType_SelectedIndexChanged);
            // 
            // label_Information
            // 
            this.label_Information.Location = new System.Drawing.Point(12, 57);
            this.label_Information.Name = "label_Information";
            this.label_Information.Size = new System.Drawing.Size(360, 45);
            this.label_Information.TabIndex = 2;
            // 
            // label_Server
            // 
            this.label_Server.AutoSize = true;
            this.label_Server.Location = new System.Drawing.Point(12, 105);
            this.label_Server.Name = "label_Server";
            this.label_Server.TabIndex = 3;
            // 
            // textBox_Server
            // 
            this.textBox_Server.Location = new System.Drawing.Point(12, 123);
            this.textBox_Server.Name = "textBox_Server";
            this.textBox_Server.Size = new System.Drawing.Size(325, 20);
            this.textBox_Server.TabIndex = 4;
            this.textBox_Server.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // button_Browse
            // 
            this.button_Browse.Location = new System.Drawing.Point(343, 122);
            this.button_Browse.Name = "button_Browse";
            this.button_Browse.Size = new System.Drawing.Size(29, 22);
            this.button_Browse.TabIndex = 5;
            this.button_Browse.UseVisualStyleBackColor = true;
            this.button_Browse.Click += new System.EventHandler(this.button_Browse_Click);
            // 
            // label_Database
            // 
            this.label_Database.AutoSize = true;
            this.label_Database.Location = new System.Drawing.Point(12, 150);
            this.label_Database.Name = "label_Database";
            this.label_Database.TabIndex = 6;
            // 
            // comboBox_Database
            // 
            this.comboBox_Database.FormattingEnabled = true;
            this.comboBox_Database.Location = new System.Drawing.Point(12, 168);
            this.comboBox_Database.Name = "comboBox_Database";
            this.comboBox_Database.Size = new System.Drawing.Size(360, 21);
            this.comboBox_Database.TabIndex = 7;
            this.comboBox_Database.DropDown += new System.EventHandler(this.comboBox_Database_DropDown);
            // 
            // label_Name
            // 
            this.label_Name.AutoSize = true;
            this.label_Name.Location = new System.Drawing.Point(12, 195);
            this.label_Name.Name = "label_Name";
            this.label_Name.TabIndex = 8;
            // 
            // textBox_Name
            // 
            this.textBox_Name.Location = new System.Drawing.Point(12, 213);
            this.textBox_Name.Name = "textBox_Name";
            this.textBox_Name.Size = new System.Drawing.Size(360, 20);
            this.textBox_Name.TabIndex = 9;
            this.textBox_Name.TextChanged += new System.EventHandler(this.textBox_TextChanged);
            // 
            // label_Username
            // 
            this.label_Username.AutoSize = true;
            this.label_Username.Location = new System.Drawing.Point(12, 240);
            this.label_Username.Name = "label_Username";
            this.label_Username.TabIndex = 10;
            // 
            // textBox_Username
            // 
            this.textBox_Username.Location = new System.Drawing.Point(12, 258);
            this.textBox_Username.Name = "textBox_Username";
            this.textBox_Username.Size = new System.Drawing.Size(175, 20);
            this.textBox_Username.TabIndex = 11;
            // 
            // label_Password
            // 
            this.label_Password.AutoSize = true;
            this.label_Password.Location = new System.Drawing.Point(197, 240);
            this.label_Password.Name = "label_Password";
            this.label_Password.TabIndex = 12;
            // 
            // textBox_Password
            // 
            this.textBox_Password.Location = new System.Drawing.Point(197, 258);
            this.textBox_Password.Name = "textBox_Password";
            this.textBox_Password.PasswordChar = '*';
            this.textBox_Password.Size = new System.Drawing.Size(175, 20);
            this.textBox_Password.TabIndex = 13;
            // 
            // label_Dividor1
            // 
            this.label_Dividor1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label_Dividor1.Location = new System.Drawing.Point(12, 294);
            this.label_Dividor1.Name = "label_Dividor1";
            this.label_Dividor1.Size = new System.Drawing.Size(360, 1);
            this.label_Dividor1.TabIndex = 14;
            // 
            // button_OK
            // 
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Enabled = false;
            this.button_OK.Location = new System.Drawing.Point(216, 306);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 15;
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(297, 306);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 16;
            this.button_Cancel.UseVisualStyleBackColor = true;
            // 
            // DialogConnections
            // 
            this.AcceptButton = this.button_OK;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(384, 341);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogConnections";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label_SchemaType;
        private System.Windows.Forms.ComboBox comboBox_SchemaType;
        private System.Windows.Forms.Label label_Information;
        private System.Windows.Forms.Label label_Server;
        private System.Windows.Forms.TextBox textBox_Server;
        private System.Windows.Forms.Button button_Browse;
        private System.Windows.Forms.Label label_Database;
        private System.Windows.Forms.ComboBox comboBox_Database;
        private System.Windows.Forms.Label label_Name;
        private System.Windows.Forms.TextBox textBox_Name;
        private System.Windows.Forms.Label label_Username;
        private System.Windows.Forms.TextBox textBox_Username;
        private System.Windows.Forms.Label label_Password;
        private System.Windows.Forms.TextBox textBox_Password;
        private System.Windows.Forms.Label label_Dividor1;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;
    }
}
