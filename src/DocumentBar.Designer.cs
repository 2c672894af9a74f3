namespace DatabaseLinker
{
    partial class DocumentBar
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
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label_Caption = new System.Windows.Forms.Label();
            this.button_Table = new System.Windows.Forms.Button();
            this.button_Basic = new System.Windows.Forms.Button();
            this.button_Text = new System.Windows.Forms.Button();
            this.button_Relation = new System.Windows.Forms.Button();
            this.button_Verify = new System.Windows.Forms.Button();
            this.button_ApplyClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Caption
            // 
            this.label_Caption.Image = global::DatabaseLinker.DatabaseLinker.ConfigureConnection2;
            this.label_Caption.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label_Caption.Location = new System.Drawing.Point(3, 3);
            this.label_Caption.Name = "label_Caption";
            this.label_Caption.Size = new System.Drawing.Size(154, 24);
            this.label_Caption.TabIndex = 0;
            this.label_Caption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button_Table
            // 
            this.button_Table.Image = global::DatabaseLinker.DatabaseLinker.Table;
            this.button_Table.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Table.Location = new System.Drawing.Point(3, 33);
            this.button_Table.Name = "button_Table";
            this.button_Table.Size = new System.Drawing.Size(154, 24);
            this.button_Table.TabIndex = 1;
            this.button_Table.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Table.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.button_Table.UseVisualStyleBackColor = true;
            this.button_Table.Click += new System.EventHandler(this.button_Table_Click);
            // 
            // button_Basic
            // 
            this.button_Basic.Image = global::DatabaseLinker.DatabaseLinker.Basic;
            this.button_Basic.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Basic.Location = new System.Drawing.Point(3, 61);
            this.button_Basic.Name = "button_Basic";
            this.button_Basic.Size = new System.Drawing.Size(154, 24);
            this.button_Basic.TabIndex = 2;
            this.button_Basic.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Basic.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.button_Basic.UseVisualStyleBackColor = true;
            this.button_Basic.Click += new System.EventHandler(this.button_Basic_Click);
            // 
            // button_Text
            // 
            this.button_Text.Image = global::DatabaseLinker.DatabaseLinker.Text;
            this.button_Text.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Text.Location = new System.Drawing.Point(3, 89);
            this.button_Text.Name = "button_Text";
            this.button_Text.Size = new System.Drawing.Size(154, 24);
            this.button_Text.TabIndex = 3;
            this.button_Text.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Text.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.button_Text.UseVisualStyleBackColor = true;
            this.button_Text.Click += new System.EventHandler(this.button_Text_Click);
            // 
            // button_Relation
            // 
            this.button_Relation.Image = global::DatabaseLinker.DatabaseLinker.SetRelation;
            this.button_Relation.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Relation.Location = new System.Drawing.Point(3, 117);
            this.button_Relation.Name = "button_Relation";
            this.button_Relation.Size = new System.Drawing.Size(154, 24);
            this.button_Relation.TabIndex = 4;
            this.button_Relation.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Relation.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.button_Relation.UseVisualStyleBackColor = true;
            this.button_Relation.Click += new System.EventHandler(this.button_Relation_Click);
            // 
            // button_Verify
            // 
            this.button_Verify.Image = global::DatabaseLinker.DatabaseLinker.Verify;
            this.button_Verify.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Verify.Location = new System.Drawing.Point(3, 145);
            this.button_Verify.Name = "button_Verify";
            this.button_Verify.Size = new System.Drawing.Size(154, 24);
            this.button_Verify.TabIndex = 5;
            this.button_Verify.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_Verify.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.button_Verify.UseVisualStyleBackColor = true;
            this.button_Verify.Click += new System.EventHandler(this.button_Verify_Click);
            // 
            // button_ApplyClose
            // 
            this.button_ApplyClose.Image = global::DatabaseLinker.DatabaseLinker.ApplyClose;
            this.button_ApplyClose.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_ApplyClose.Location = new System.Drawing.Point(3, 173);
            this.button_ApplyClose.Name = "button_ApplyClose";
            this.button_ApplyClose.Size = new System.Drawing.Size(154, 24);
            this.button_ApplyClose.TabIndex = 6;
            this.button_ApplyClose.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_ApplyClose.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.button_ApplyClose.UseVisualStyleBackColor = true;
            this.button_ApplyClose.Click += new System.EventHandler(this.button_ApplyClose_Click);
            // 
            // DocumentBar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.label_Caption);
            this.Controls.Add(this.button_Table);
            this.Controls.Add(this.button_Basic);
            this.Controls.Add(this.button_Text);
            this.Controls.Add(this.button_Relation);
            this.Controls.Add(this.button_Verify);
            this.Controls.Add(this.button_ApplyClose);
            this.Name = "DocumentBar";
            this.Size = new System.Drawing.Size(160, 204);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label label_Caption;
        private System.Windows.Forms.Button button_Table;
        private System.Windows.Forms.Button button_Basic;
        private System.Windows.Forms.Button button_Text;
        private System.Windows.Forms.Button button_Relation;
        private System.Windows.Forms.Button button_Verify;
        private System.Windows.Forms.Button button_ApplyClose;
    }
}
