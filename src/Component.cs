/*
 * Sets up the add-in inside the host application and tears it down again. The constructor
 * publishes the host and the shared configuration lists through static fields and runs first-start
 * setup when the run-once registry key is unset. It then loads schema types, connections and
 * settings on two background threads while it registers events, commands, control strips, business
 * types, ribbon, task pane and option pane on the calling thread. A third thread waits for both
 * loaders, then fills the UI's connection lists and applies the settings. Dispose undoes these
 * registrations.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Elnerex;
using Elnerex.MindManager.Interop;
using System.Threading;
using DatabaseLinker.Properties;


namespace DatabaseLinker
{
    // - Elnerex MindManager - Component
    // Multithreading initialize lists

    internal partial class Component : IDisposable
    {
        #region ATTRIBUTES

        /// <summary>
        /// Static so that other classes, such as dialogs that read host colours, reach the host
        /// through Component.application.
        /// </summary>
        internal static Application application;
        /// <summary>
        /// Host-side pane objects returned when the pane controls are added; the static optionPane
        /// and taskPane below are the controls themselves.
        /// </summary>
        private Elnerex.MindManager.Interop.OptionPane _optionPane;
        private Elnerex.MindManager.Interop.TaskPane _taskPane;

        internal static Events _events;
        private Commands _commands;
        private ControlStrips _controlStrips;

        internal static Settings settings;

        internal static Ribbons ribbon;
        internal static global::DatabaseLinker.OptionPane optionPane;
        internal static TaskPane taskPane;

        /// <summary>
        /// Shared lists created empty in the constructor; the loader thread sorts schemaTypes and
        /// connections after reading the files, and Dispose disposes and clears configurationMaps
        /// and businessTypes.
        /// </summary>
        internal static List<ConfigurationMap> configurationMaps;
        internal static List<SchemaType> schemaTypes;
        internal static List<Connection> connections;
        internal static List<BusinessType> businessTypes;

        private Thread loadConfiguration;
        private Thread loadSettings;
        private Thread updateUi;
        #endregion


        #region CONSTRUCTORS
        public Component(Application application)
        {
            Component.application = application;

            schemaTypes = new List<SchemaType>();
            connections = new List<Connection>();
            businessTypes = new List<BusinessType>();
            configurationMaps = new List<ConfigurationMap>();

            // Each worker copies the caller's UI culture so resource strings it looks up come out
            // in the same language.
            loadConfiguration = new Thread(new ThreadStart(AddConfiguration));
            loadConfiguration.CurrentUICulture = CultureInfo.CurrentUICulture;   
         
            loadSettings = new Thread(new ThreadStart(AddOptionFile));
            loadSettings.CurrentUICulture = CultureInfo.CurrentUICulture;            

            // Only on first start: AddRegistryValues sets the run-once key, so later starts skip
            // creating the user folders and copying the default database.
            if (!Utility.GetKey(DatabaseLinker.RegistryRunOnce))
            {
                AddFilesAndFolders();
                AddDefaultConnection();
                AddRegistryValues();
            }

            // Started after the first-run setup, so the loaders find its folders and add the
            // saved connections beside the default one before sorting.
            loadConfiguration.Start();
            loadSettings.Start();

            // These registrations run on the constructor's thread while the loaders work;
            // AddTaskPanes and AddOptionPanes create the controls the UI thread needs, so that
            // thread is started only after them.
            AddEvents();
            AddCommands();
            AddControlStripTypes();
            AddBusinessTypes();
            AddRibbons();
            AddTaskPanes();
            AddOptionPanes();

            updateUi = new Thread(new ThreadStart(UpdateUiElements));
            updateUi.CurrentUICulture = CultureInfo.CurrentUICulture;
            updateUi.Start();

            application.SetCustomAttributeIsModifyingDocument(DatabaseLinker.Uri, false);
            application.SetCustomAttributeEmitsUndoHistory(DatabaseLinker.Uri, false);
        }

        #endregion


        #region PUBLIC MEMBER METHODS

        /// <summary>
        /// Polls both loader flags every half second; only once both are set are the lists sorted
        /// and the settings assigned, so the task pane tab, hidden in AddTaskPanes, is shown here
        /// if the settings allow.
        /// </summary>
        private void UpdateUiElements()
        {
            while (!bLoadedConfiguration || !bLoadedSettings)
            {
                Thread.Sleep(500);
            }

            UpdateConnections();

            taskPane.UpdateSettings();
            _taskPane.TabVisible = settings.ShowTaskPaneTab;
        }

        /// <summary>
        /// Refills the connection lists of the task pane, the ribbon and the option pane after a
        /// connection was added, deleted or imported.
        /// </summary>
        internal static void UpdateConnections()
        {
            taskPane.UpdateConnections();
            ribbon.UpdateConnections();
            optionPane.UpdateConnections();
        }
        #endregion


        #region PRIVATE MEMBER METHODS
        private void AddConfiguration()
        {
            // Schema type files come from the application folder first and the user folder second,
            // connection files only from the user folder; each list is sorted once after all files
            // are added.
            List <String> filesSchemaType = new List<String>(Utility.GetFiles(application.GetPath(MmDirectory.mmDirectoryApplication), "*" + DatabaseLinker.ExtensionSchemaType));
            List<String> filesSchemaTypeUser = new List<String>(Utility.GetFiles(Utility.UserDir + DatabaseLinker.FolderSchemaType, "*" + DatabaseLinker.ExtensionSchemaType));
            List<String> filesConnection = new List<String>(Utility.GetFiles(Utility.UserDir + DatabaseLinker.FolderConnection, "*" + DatabaseLinker.ExtensionConnection));

            foreach (String file in filesSchemaType)
            {
                SchemaType.AddSchemaType(SchemaType.LoadSchemaTypeFile(file), false);
            }

            foreach (String file in filesSchemaTypeUser)
            {
                SchemaType.AddSchemaType(SchemaType.LoadSchemaTypeFile(file), false);
            }

            foreach (String file in filesConnection)
            {
                Connection.AddConnection(Connection.LoadConnectionFile(file), false);
            }

            schemaTypes.Sort();
            connections.Sort();

            // Set last, so the waiting UI thread never reads the lists before sorting finishes.
            bLoadedConfiguration = true;

        }

        private void AddOptionFile()
        {
            // The settings object is assigned before the flag, since the UI thread and the option
            // pane read it once the flag is set.
            settings = Settings.LoadSettings(Utility.UserDir + DatabaseLinker.FileNameSettings);
            bLoadedSettings = true;
        }

        private void AddFilesAndFolders()
        {
            Utility.CreateFolder(Utility.UserDir);
            Utility.CreateFolder(Utility.UserDir + DatabaseLinker.FolderConnection);
            Utility.CreateFolder(Utility.UserDir + DatabaseLinker.FolderSchemaType);
        }

        private void AddDefaultConnection()
        {
            // Copies the shipped database into the user folder and makes a connection for the
            // copy; this needs the folder, so the constructor calls AddFilesAndFolders first.
            Utility.CopyDefaultDatabase(application.GetPath(MmDirectory.mmDirectoryApplication) + DatabaseLinker.DefaultDatabase,
                Utility.UserDir + DatabaseLinker.DefaultDatabase);
            Utility.CreateConnection(Utility.UserDir + DatabaseLinker.DefaultDatabase);
        }

        private void AddRegistryValues()
        {
            // Sets the run-once key checked in the constructor, plus four edit-permission keys,
            // each with the value 1.
            Utility.SetKey(DatabaseLinker.RegistryRunOnce, 0x1, true);
            Utility.SetKey(DatabaseLinker.RegistryAllowEditConnections, 0x1, false);
            Utility.SetKey(DatabaseLinker.RegistryAllowEditMbo, 0x1, false);
            Utility.SetKey(DatabaseLinker.RegistryAllowEditRelations, 0x1, false);
            Utility.SetKey(DatabaseLinker.RegistryAllowEditVisualisations, 0x1, false);
        }

        private void AddBusinessTypes()
        {
            // Walks every topic of every document open when the add-in starts and hands each to
            // BusinessType.AddBusinessType.
            foreach (Document document in application.AllDocuments)
            {
                foreach (Topic topic in document.Range(MmRange.mmRangeAllTopics, true))
                {
                    BusinessType.AddBusinessType(topic);
                }
            }
        }

        private void AddEvents()
        {
            _events = new Events(application);
        }

        private void AddCommands()
        {
            _commands = new Commands(application);
        }

        private void AddControlStripTypes()
        {
            _controlStrips = new ControlStrips(application);
        }

        private void AddRibbons()
        {
            Component.ribbon = new Ribbons(application);
        }

        private void AddTaskPanes()
        {
            Component.taskPane = new TaskPane(application);
            // The host embeds the control by its window handle; the tab stays hidden until
            // UpdateUiElements applies the loaded settings.
            _taskPane = application.TaskPanes.Add(taskPane.Handle.ToInt32(), application.GetPath(MmDirectory.mmDirectoryApplication) + DatabaseLinker.ImagePathTaskPane,
                Resources.TaskPaneCaption, Resources.TaskPaneCaption);
            _taskPane.TabVisible = false;
        }
        

        private void AddOptionPanes()
        {
            Component.optionPane = new global::DatabaseLinker.OptionPane();
            _optionPane = application.OptionPanes.Add(optionPane.Handle.ToInt32(), Resources.OptionPaneCaption);
            // InitializeData lets the control fill itself when the host shows the pane; Submit
            // takes its values back.
            _optionPane.Submit += new OptionPaneEventHandler(_optionPane_Submit);
            _optionPane.InitializeData += new OptionPaneEventHandler(_optionPane_InitializeData);
        }

        #endregion
        
        
        #region EVENT HANDLERS
        void _optionPane_Submit(Elnerex.MindManager.Interop.OptionPane pOptionPane)
        {
            // Writes the settings file only when one of the three values changed; the task pane is
            // refreshed and its tab shown or hidden on every submit regardless.
            if (Component.optionPane.ShownRecords != settings.CountShownRecords || Component.optionPane.ShownRelations != settings.CountShownRelationObjects
                || Component.optionPane.ShowTaskPaneTab != settings.ShowTaskPaneTab)
            {
                Component.settings.CountShownRecords = Component.optionPane.ShownRecords;
                Component.settings.CountShownRelationObjects = Component.optionPane.ShownRelations;
                Component.settings.ShowTaskPaneTab = Component.optionPane.ShowTaskPaneTab;

                Settings.SaveSettings(settings, Utility.UserDir + DatabaseLinker.FileNameSettings);
            }

            taskPane.UpdateSettings();
            _taskPane.TabVisible = settings.ShowTaskPaneTab;

            // Activated only when the pane is open and its tab is still allowed, so turning the
            // tab off does not bring the pane forward.
            if (_taskPane.Visible && settings.ShowTaskPaneTab)
            {
                _taskPane.Activate();
            }

            // Releases the pane object passed in by this event, as the InitializeData handler also
            // does.
            Utility.Release(pOptionPane);
        }

        void _optionPane_InitializeData(Elnerex.MindManager.Interop.OptionPane pOptionPane)
        {
            Component.optionPane.Initialize();
            Utility.Release(pOptionPane);
        }
        #endregion
        

        #region DISPOSE PATTERN
        private bool disposed;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Undoes the constructor's registrations, the business types first since their menus hold
        /// the commands.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // disposed is set on every call, so cleanup runs at most once, and only if the first
            // call passes true.
            if (!disposed && disposing)
            {
                foreach (ConfigurationMap configurationMap in configurationMaps)
                {
                    configurationMap.Dispose();
                }
                configurationMaps.Clear();
                foreach (BusinessType businessType in businessTypes)
                {
                    businessType.Dispose();
                }
                businessTypes.Clear();

                ribbon.Dispose();
                _commands.Dispose();
                _controlStrips.Dispose();
                _events.Dispose();

                // Each host pane is deleted and released before the control it embeds is disposed.
                _taskPane.Delete();
                Utility.Release(_taskPane);
                taskPane.Dispose();
                _optionPane.Delete();
                Utility.Release(_optionPane);
                optionPane.Dispose();
            }
            disposed = true;
        }
        #endregion

        #region LOCAL VARIABLES

        /// <summary>
        /// Written by the loader threads and polled by UpdateUiElements.
        /// </summary>
        private bool bLoadedConfiguration = false;
        private bool bLoadedSettings = false;
            
        #endregion
    }
}
