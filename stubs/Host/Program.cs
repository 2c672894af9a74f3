// The example host: it stands in for the host program (not on these machines). It registers the
// add-in as an installer would, creates the host's object model with its folders, opens one map,
// loads the add-in through IDTExtensibility2 and shows one window; closing it unloads the add-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DatabaseLinker;
using Extensibility;
using Microsoft.Win32;
using Mm = Elnerex.MindManager.Interop;

namespace Host
{
    internal static class Program
    {
        private const string AddInKey = @"Software\Elnerex\MindManager\9\AddIns\Elnerex.DatabaseLinker.AddIn.2";

        [STAThread]
        private static void Main()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            System.Windows.Forms.Application.ThreadException += (sender, e) => ShowError(e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => Console.Error.WriteLine(e.ExceptionObject);
            try
            {
                Registry.CurrentUser.CreateSubKey(AddInKey).Close();

                string applicationFolder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
                string userFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "DatabaseLinkerHost");
                Directory.CreateDirectory(userFolder);

                Mm.Application application = new Mm.Application(applicationFolder, userFolder);
                application.AllDocuments.Add(true);
                Mm.FileDialog.Chooser = Choose;

                Array custom = new object[0];
                Connect connect = new Connect();
                connect.OnConnection(application, ext_ConnectMode.ext_cm_Startup, null, ref custom);
                // Like the host at its start, the window opens with the registered task panes shown.
                foreach (Mm.TaskPane pane in application.TaskPanes)
                    pane.Activate();
                HostForm form = new HostForm(application);
                form.FormClosing += (sender, e) => connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
                System.Windows.Forms.Application.Run(form);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        internal static void ShowError(Exception ex)
        {
            Console.Error.WriteLine(ex);
            MessageBox.Show(ex.ToString(), "Example host", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>The host's file dialog: a Windows Forms dialog with its filters; null when cancelled.</summary>
        private static string Choose(Mm.FileDialog dialog)
        {
            using (FileDialog form = dialog.Type == Mm.MmFileDialogType.mmFileDialogOpen ? (FileDialog)new OpenFileDialog() : new SaveFileDialog())
            {
                List<string> filters = new List<string>();
                for (int i = 1; i <= dialog.Filters.Count; i++)
                    filters.Add(dialog.Filters[i].Key + "|" + dialog.Filters[i].Value);
                form.Filter = string.Join("|", filters);
                form.FileName = dialog.InitialFileName;
                if (dialog.Title != null) form.Title = dialog.Title;
                return form.ShowDialog() == DialogResult.OK ? form.FileName : null;
            }
        }
    }
}
