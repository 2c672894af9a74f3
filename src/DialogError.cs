/*
 * Shows a modal error message with OK and Details buttons. The constructor builds the controls,
 * overrides their texts with localized strings and keeps the titles and details arrays until
 * Details is clicked, which opens a separate details dialog with them.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DatabaseLinker.Properties;

namespace DatabaseLinker
{
    // - Elnerex MindManager - Windows Application

    /// <summary>
    /// Shows a database error message; the details button opens the error's titles and details.
    /// </summary>
    internal class DialogError : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Panel panel1;
        private Label label_Message;
        private Button button_Details;
        private Button button_OK;

        /// <summary>
        /// The arrays are kept by reference and handed unchanged to DialogErrorDetails on each
        /// Details click.
        /// </summary>
        private string[] _titles;
        private string[] _details;

        #region CONSTRUCTORS
        public DialogError(string message, string[] titles, string[] details)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Runs after InitializeComponent so the localized Resources strings replace the
            // designer values.
            InitializeRessources();

            _titles = titles;
            _details = details;
            // The message is set last, replacing any label text applied from the form's resources.
            label_Message.Text = message;
        }
        #endregion

        private void button_Details_Click(object sender, EventArgs e)
        {
            // Each click builds a new details dialog from the same arrays and waits until it
            // closes.
            new DialogErrorDetails(_titles, _details).ShowDialog();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are disposed only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogError));
            this.panel1 = new System.Windows.Forms.Panel();
            this.label_Message = new System.Windows.Forms.Label();
            this.button_Details = new System.Windows.Forms.Button();
            this.button_OK = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label_Message);
            this.panel1.Controls.Add(this.button_Details);
            this.panel1.Controls.Add(this.button_OK);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // label_Message
            // 
            resources.ApplyResources(this.label_Message, "label_Message");
            this.label_Message.Name = "label_Message";
            // 
            // button_Details
            // 
            resources.ApplyResources(this.button_Details, "button_Details");
            this.button_Details.Name = "button_Details";
            this.button_Details.UseVisualStyleBackColor = true;
            this.button_Details.Click += new System.EventHandler(this.button_Details_Click);
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            // 
            // DialogError
            // 
            this.AcceptButton = this.button_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DialogError";
            this.ShowInTaskbar = false;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Replaces the button and title texts that ApplyResources set in InitializeComponent.
        /// </summary>
        private void InitializeRessources()
        {
            this.button_Details.Text = Resources.DialogErrorDetails;
            this.button_OK.Text = Resources.DialogErrorOk;
            this.Text = Resources.DialogErrorTitle;
        }
    }
}
