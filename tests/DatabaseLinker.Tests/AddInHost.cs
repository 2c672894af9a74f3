// Test helper: loads the add-in through Connect on the host stand-in with its own user folder and
// registry key, answers the message boxes and dialogs the add-in shows, and makes the test database
// on the MariaDB server that .ci/run starts on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Elnerex.MindManager.Interop;
using Extensibility;
using Microsoft.Win32;
using MySqlConnector;
using Xunit;
using Application = Elnerex.MindManager.Interop.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DatabaseLinker.Tests
{
    internal sealed class AddInHost : IDisposable
    {
        internal const string MySqlSchemaUri = "uri:elnerex.mindmanager.databaselinker.schemas.mysql";
        private const BindingFlags __all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public readonly Application Application;
        public readonly string UserFolder;
        public readonly List<string> Messages = new List<string>();
        /// <summary>Answers a modal form the add-in shows; a form it leaves open is cancelled.</summary>
        public Action<Form> OnDialog;

        private readonly Connect _connect = new Connect();
        private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer { Interval = 50 };

        /// <summary>
        /// A fresh host (userFolder null) resets the add-in's registry tree, while passing an
        /// existing folder keeps its stored connections and credentials. Each name in connections
        /// is written as a saved connection before OnConnection, so the add-in finds it at startup.
        /// </summary>
        public AddInHost(bool trialExpired = false, string userFolder = null, params string[] connections)
        {
            if (userFolder == null)
            {
                // The false argument makes the delete a no-op when the key is absent, so the first
                // run does not throw.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Elnerex", false);
                Registry.CurrentUser.CreateSubKey(@"Software\Elnerex\MindManager\9\AddIns\Elnerex.DatabaseLinker.AddIn.2").Close();
            }
            // The "N" format gives 32 hex digits without dashes, so every fresh host gets its own
            // empty folder under the temp path.
            UserFolder = userFolder ?? Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "dblinker-" + Guid.NewGuid().ToString("N"))).FullName;
            Application = new Application(Path.GetDirectoryName(new Uri(typeof(Connect).Assembly.CodeBase).LocalPath), UserFolder);
            Application.SetTrialExpired(trialExpired);
            // One document is opened first so ActiveDocument, and with it Map, exists while the
            // add-in connects.
            Application.AllDocuments.Add(true);
            // The WinForms timer only ticks while the UI thread pumps messages, for example in
            // WaitFor's DoEvents or inside a modal dialog's own loop. That is when AnswerDialogs
            // gets to close forms.
            _timer.Tick += (sender, e) => AnswerDialogs();
            _timer.Start();
            foreach (string name in connections)
            {
                WriteConnection(name);
            }

            Array custom = new object[0];
            _connect.OnConnection(Application, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            // Reads the private updateUi thread of the add-in's _component by reflection. The
            // constructor returns only after that thread has ended, so tests never race it.
            Thread updateUi = Get<Thread>(Get<object>(_connect, "_component"), "updateUi");
            WaitFor(() => !updateUi.IsAlive);
        }

        public Document Map { get { return Application.ActiveDocument; } }

        /// <summary>
        /// First throws InvalidOperationException when no loaded connection is named "Test", so
        /// only hosts built with that name may use this.
        /// </summary>
        public static Connection TestConnection { get { return Component.connections.First(c => c.name == "Test"); } }

        /// <summary>The add-in's group in the host's ribbon: browse, browse, manage, add, configure.</summary>
        public static Elnerex.MindManager.Interop.Controls RibbonGroup
        {
            // Each Single requires exactly one ribbon tab and one control in the group. The
            // returned inner controls are the ones tests index, such as slot 4 for configure.
            get { return Component.application.Ribbon.Tabs.Cast<ribbonTab>().Single().Groups[Ribbon.InsertTabToolsGroupUri].Controls.Cast<Elnerex.MindManager.Interop.Control>().Single().Controls; }
        }

        /// <summary>A saved MySQL connection to the test database, with its credentials.</summary>
        public void WriteConnection(string name)
        {
            // The hash of the name is the one key that ties together the connection file name, the
            // uri suffix and the registry entry for the credentials.
            string key = Elnerex.Utility.CreateHash(name);
            Directory.CreateDirectory(Path.Combine(UserFolder, "Database Linker", "Connections"));
            Connection connection = new Connection { name = name, uri = DatabaseLinker.UriConnection + "." + key, type = MySqlSchemaUri, server = "127.0.0.1", database = TestDatabase.Name };
            Connection.SaveConnection(connection, UserFolder + @"\Database Linker\" + DatabaseLinker.FolderConnection + @"\" + key + DatabaseLinker.ExtensionConnection);
            // The user name and password go to the registry under that key, not into the
            // connection file.
            Elnerex.Utility.SaveInReg(key, DatabaseLinker.RegistryUsername, TestDatabase.User);
            Elnerex.Utility.SaveInReg(key, DatabaseLinker.RegistryPassword, TestDatabase.Password);
        }

        /// <summary>
        /// Polls every 10 ms and pumps messages in between, so the timer and the add-in's UI
        /// callbacks keep running. After 30 seconds the assertion fails with "timed out".
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private void AnswerDialogs()
        {
            // ToList takes a snapshot, because closing a form changes OpenForms while it is being
            // enumerated.
            foreach (Form form in System.Windows.Forms.Application.OpenForms.Cast<Form>().ToList())
            {
                // A message box is recognised by its form type name, and its text is read from its
                // private msgbox_text field.
                if (form.GetType().Name == "MessageBoxForm")
                {
                    Messages.Add(Get<string>(form, "msgbox_text"));
                    form.Close();
                }
                else if (form.Modal)
                {
                    // For any other modal form the type name is recorded and OnDialog may fill it
                    // in and close it. A form still visible afterwards is closed, which cancels
                    // it; non-modal forms are left alone.
                    Messages.Add(form.GetType().Name);
                    if (OnDialog != null) OnDialog(form);
                    if (form.Visible) form.Close();
                }
            }
        }

        /// <summary>
        /// Accepts an instance, or a Type for a static field. It walks the base types because
        /// private fields of a base class are not returned by GetField on the derived type. If no
        /// level has the field, it throws MissingFieldException.
        /// </summary>
        public static T Get<T>(object target, string name)
        {
            Type type = target as Type ?? target.GetType();
            for (; type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, __all);
                if (field != null) return (T)field.GetValue(target is Type ? null : target);
            }
            throw new MissingFieldException(name);
        }

        public static object Call(object target, string name, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            // Picks the first method with the given name and parameter count; the parameter types
            // are not compared. First throws if there is no such method.
            MethodInfo method = type.GetMethods(__all).First(m => m.Name == name && m.GetParameters().Length == args.Length);
            return method.Invoke(target is Type ? null : target, args);
        }

        public void Dispose()
        {
            Array custom = new object[0];
            // Disconnects as a host shutdown, then stops the dialog timer by disposing it.
            _connect.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            _timer.Dispose();
        }
    }

    internal static class TestDatabase
    {
        public const string Name = "dblinker_tests";
        public const string User = "dblinker";
        public const string Password = "secret";

        /// <summary>customers (keyed, 25 rows), orders (keyed, of customer 1), notes and remarks (of customer 1) with no key and a duplicate row.</summary>
        public static void Create()
        {
            // Dropping and recreating the schema gives every test the same rows. The add-in's user
            // is created only if missing and granted everything on the test schema.
            Execute("DROP DATABASE IF EXISTS dblinker_tests; CREATE DATABASE dblinker_tests; USE dblinker_tests;" +
                "CREATE TABLE customers (id INT PRIMARY KEY, name VARCHAR(40), city VARCHAR(40), age INT);" +
                "CREATE TABLE orders (id INT PRIMARY KEY, customer_id INT, item VARCHAR(40));" +
                "CREATE TABLE notes (title VARCHAR(40), body VARCHAR(40));" +
                "CREATE TABLE remarks (customer_id INT, text VARCHAR(40));" +
                "CREATE USER IF NOT EXISTS 'dblinker'@'127.0.0.1' IDENTIFIED BY 'secret'; GRANT ALL ON dblinker_tests.* TO 'dblinker'@'127.0.0.1';");
            string[] cities = { "Oslo", "Bergen", "Paris" };
            for (int i = 1; i <= 25; i++)
            {
                // Names are zero-padded and the city is cities[i % 3], with age 20 + i. For
                // example i = 1 gives "Customer 01", Bergen, 21; i = 2 gives Paris, 22; i = 3
                // gives Oslo, 24.
                Execute("INSERT INTO dblinker_tests.customers VALUES (@p0, @p1, @p2, @p3)", i, "Customer " + i.ToString("00"), cities[i % 3], 20 + i);
            }
            for (int i = 1; i <= 3; i++)
            {
                // Three orders, "Item 1" to "Item 3", all of customer 1.
                Execute("INSERT INTO dblinker_tests.orders VALUES (@p0, 1, @p1)", i, "Item " + i);
            }
            // notes has no key and holds ('a', 'x') twice, so those two rows cannot be told apart
            // by any column.
            Execute("INSERT INTO dblinker_tests.notes VALUES ('a', 'x'), ('a', 'x'), ('b', 'y')");
            Execute("INSERT INTO dblinker_tests.remarks VALUES (1, 'x'), (1, 'x'), (1, 'y')");
        }

        public static object Scalar(string sql, params object[] values)
        {
            // Connects as root with no default database, so each statement names the schema or
            // issues USE itself.
            using (MySqlConnection connection = new MySqlConnection("Server=127.0.0.1;Uid=root;Pwd=;AllowUserVariables=true"))
            using (MySqlCommand command = new MySqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    // Values are bound by position as @p0, @p1 and so on, matching the
                    // placeholders in the SQL.
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                }
                connection.Open();
                // ExecuteScalar returns the first column of the first row, or null when there is
                // none; Execute throws that result away.
                return command.ExecuteScalar();
            }
        }

        public static void Execute(string sql, params object[] values)
        {
            Scalar(sql, values);
        }
    }
}
