namespace DatabaseLinker
{
    partial class OptionPane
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.label_ShownRecords = new System.Windows.Forms.Label();
            this.numericUpDown_ShownRecords = new System.Windows.Forms.NumericUpDown();
            this.label_ShownRelations = new System.Windows.Forms.Label();
            this.numericUpDown_ShownRelations = new System.Windows.Forms.NumericUpDown();
            this.checkBox_ShowTaskPaneTab = new System.Windows.Forms.CheckBox();
            this.label_Dividor1 = new System.Windows.Forms.Label();
            this.label_Connections = new System.Windows.Forms.Label();
            this.listBox_Connections = new System.Windows.Forms.ListBox();
            this.button_Add = new System.Windows.Forms.Button();
            this.button_Delete = new System.Windows.Forms.Button();
            this.button_Import = new System.Windows.Forms.Button();
            this.button_Export = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ShownRecords)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ShownRelations)).BeginInit();
            this.SuspendLayout();
            // 
            // label_ShownRecords
            // 
            this.label_ShownRecords.Location = new System.Drawing.Point(12, 14);
            this.label_ShownRecords.Name = "label_ShownRecords";
            this.label_ShownRecords.Size = new System.Drawing.Size(300, 18);
            this.label_ShownRecords.TabIndex = 0;
            // 
            // numericUpDown_ShownRecords
            // 
            this.numericUpDown_ShownRecords.Location = new System.Drawing.Point(320, 12);
            this.numericUpDown_ShownRecords.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDown_ShownRecords.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_ShownRecords.Name = "numericUpDown_ShownRecords";
            this.numericUpDown_ShownRecords.Size = new System.Drawing.Size(88, 20);
            this.numericUpDown_ShownRecords.TabIndex = 1;
            this.numericUpDown_ShownRecords.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label_ShownRelations
            // 
            this.label_ShownRelations.Location = new System.Drawing.Point(12, 40);
            this.label_ShownRelations.Name = "label_ShownRelations";
            this.label_ShownRelations.Size = new System.Drawing.Size(300, 18);
            this.label_ShownRelations.TabIndex = 2;
            // 
            // numericUpDown_ShownRelations
            // 
            this.numericUpDown_ShownRelations.Location = new System.Drawing.Point(320, 38);
            this.numericUpDown_ShownRelations.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numericUpDown_ShownRelations.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numericUpDown_ShownRelations.Name = "numericUpDown_ShownRelations";
            this.numericUpDown_ShownRelations.Size = new System.Drawing.Size(88, 20);
            this.numericUpDown_ShownRelations.TabIndex = 3;
            this.numericUpDown_ShownRelations.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // checkBox_ShowTaskPaneTab
            // 
            this.checkBox_ShowTaskPaneTab.AutoSize = true;
            this.checkBox_ShowTaskPaneTab.Location = new System.Drawing.Point(12, 66);
            this.checkBox_ShowTaskPaneTab.Name = "checkBox_ShowTaskPaneTab";
            this.checkBox_ShowTaskPaneTab.TabIndex = 4;
            this.checkBox_ShowTaskPaneTab.UseVisualStyleBackColor = true;
            // 
            // label_Dividor1
            // 
            this.label_Dividor1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.label_Dividor1.Location = new System.Drawing.Point(12, 96);
            this.label_Dividor1.Name = "label_Dividor1";
            this.label_Dividor1.Size = new System.Drawing.Size(396, 1);
            this.label_Dividor1.TabIndex = 5;
            // 
            // label_Connections
            // 
            this.label_Connections.AutoSize = true;
            this.label_Connections.Location = new System.Drawing.Point(12, 106);
            this.label_Connections.Name = "label_Connections";
            this.label_Connections.TabIndex = 6;
            // 
            // listBox_Connections
            // 
            this.listBox_Connections.FormattingEnabled = true;
            this.listBox_Connections.Location = new System.Drawing.Point(12, 124);
            this.listBox_Connections.Name = "listBox_Connections";
            this.listBox_Connections.Size = new System.Drawing.Size(300, 173);
            this.listBox_Connections.TabIndex = 7;
            this.listBox_Connections.SelectedIndexChanged += new System.EventHandler(this.listBox_Connections_SelectedIndexChanged);
            // 
            // button_Add
            // 
            this.button_Add.Location = new System.Drawing.Point(320, 124);
            this.button_Add.Name = "button_Add";
            this.button_Add.Size = new System.Drawing.Size(88, 23);
            this.button_Add.TabIndex = 8;
            this.button_Add.UseVisualStyleBackColor = true;
            this.button_Add.Click += new System.EventHandler(this.button_Add_Click);
            // 
            // button_Delete
            // 
            this.button_Delete.Enabled = false;
            this.button_Delete.Location = new System.Drawing.Point(320, 153);
            this.button_Delete.Name = "button_Delete";
            this.button_Delete.Size = new System.Drawing.Size(88, 23);
            this.button_Delete.TabIndex = 9;
            this.button_Delete.UseVisualStyleBackColor = true;
            this.button_Delete.Click += new System.EventHandler(this.button_Delete_Click);
            // 
            // button_Import
            // 
            this.button_Import.Location = new System.Drawing.Point(320, 245);
            this.button_Import.Name = "button_Import";
            this.button_Import.Size = new System.Drawing.Size(88, 23);
            this.button_Import.TabIndex = 10;
            this.button_Import.UseVisualStyleBackColor = true;
            this.button_Import.Click += new System.EventHandler(this.button_Import_Click);
            // 
            // button_Export
            // 
            this.button_Export.Location = new System.Drawing.Point(320, 274);
            this.button_Export.Name = "button_Export";
            this.button_Export.Size = new System.Drawing.Size(88, 23);
            this.button_Export.TabIndex = 11;
            this.button_Export.UseVisualStyleBackColor = true;
            this.button_Export.Click += new System.EventHandler(this.button_Export_Click);
            // 
            // OptionPane
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_ShownRecords);
            this.Controls.Add(this.numericUpDown_ShownRecords);
            this.Controls.Add(this.label_ShownRelations);
            this.Controls.Add(this.numericUpDown_ShownRelations);
            this.Controls.Add(this.checkBox_ShowTaskPaneTab);
            this.Controls.Add(this.label_Dividor1);
            this.Controls.Add(this.label_Connections);
            this.Controls.Add(this.listBox_Connections);
            this.Controls.Add(this.button_Add);
            this.Controls.Add(this.button_Delete);
            this.Controls.Add(this.button_Import);
            this.Controls.Add(this.button_Export);
            this.Name = "OptionPane";
            this.Size = new System.Drawing.Size(420, 310);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ShownRecords)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ShownRelations)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label_ShownRecords;
        private System.Windows.Forms.NumericUpDown numericUpDown_ShownRecords;
        private System.Windows.Forms.Label label_ShownRelations;
        private System.Windows.Forms.NumericUpDown numericUpDown_ShownRelations;
        private System.Windows.Forms.CheckBox checkBox_ShowTaskPaneTab;
        private System.Windows.Forms.Label label_Dividor1;
        private System.Windows.Forms.Label label_Connections;
        private System.Windows.Forms.ListBox listBox_Connections;
        private System.Windows.Forms.Button button_Add;
        private System.Windows.Forms.Button button_Delete;
        private System.Windows.Forms.Button button_Import;
        private System.Windows.Forms.Button button_Export;
    }
}
