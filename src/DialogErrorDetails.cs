/*
 * A fixed-size dialog that shows error titles and their messages as read-only text.
 */
using System.Windows.Forms;

namespace DatabaseLinker
{
    public partial class DialogErrorDetails : Form
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.TextBox textBox1;
        
        #region constructors ------------------------------------------------------------------------------------- 
        public DialogErrorDetails()
        {
            InitializeComponent();
        }
    
        /// <summary>
        /// Pairs titles with messages by index, so errorMessages needs at least as many entries as
        /// errorTitles. For example, titles {"Load"} and messages {"Not found"} give "Load:\r\nNot
        /// found\r\n\r\n".
        /// </summary>
        public DialogErrorDetails(string[] errorTitles, string[] errorMessages) : this()
        {
            textBox1.Text = "";
            for (int i = 0; i < errorTitles.Length; i++ )
                textBox1.Text += errorTitles[i] + ":\r\n" + errorMessages[i] + "\r\n\r\n";
        }
        #endregion ------------------------------------------------------------------------------------------------
    }
}
