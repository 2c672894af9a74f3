/*
 * Registers six control strip types with the host application's registry when an instance is
 * built, keeps each returned type object in a field, and on Dispose unregisters each one and
 * releases it and then the registry. The static helpers work on topics and on the registry reached
 * through Component.application, so they can be used without an instance. Most of them discard any
 * exception thrown by the host. An instance must exist, with Initialize completed, before topics
 * carry the six URIs it registers. Dispose undoes the registrations in exactly the reverse order
 * of Initialize.
 */
namespace DatabaseLinker
{
    using System;
    using Elnerex.MindManager.Interop;
    using Elnerex;

    /// <summary>
    /// Class to create, manage and dispose all control strips
    /// </summary>
    class ControlStrips : IDisposable
    {
        #region Constructor
        /// <summary>
        /// The registry is read from the application before Initialize runs, because every
        /// registration in Initialize goes through _registry. An exception from any registration
        /// leaves the constructor and is not caught here.
        /// </summary>
        public ControlStrips(Application application)
        {
            this._application = application;
            // The same registry object is kept so Dispose can unregister through it and release it
            // afterwards.
            this._registry = this._application.ControlStripTypeRegistry;

            Initialize();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Remove all control strips from given topic
        /// </summary>
        /// <param name="topic"></param>
        public static void RemoveAllControlStrips(Topic topic)
        {
            #region Remove control strip for none relation

            // Each of the six blocks checks before removing, so only strip types the topic carries
            // are removed. These calls are not wrapped in try, unlike RemoveControlStrip, so an
            // exception from the host reaches the caller. The six URIs are the ones registered by
            // Initialize.
            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripRelationNone))
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripRelationNone);

            #endregion

            #region Remove control strip for potential relation

            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripRelationPotential))
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripRelationPotential);

            #endregion

            #region Remove control strip for strong relation

            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripRelationStrong))
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripRelationStrong);

            #endregion

            #region Remove control strip for hidden tables

            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripConfigurationTable))
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripConfigurationTable);

            #endregion

            #region Remove control strip for hidden attributes

            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripConfigurationBasic))
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripConfigurationBasic);

            #endregion

            #region Remove control strip for hidden topic text

            if (topic.ContainsControlStripType(DatabaseLinker.UriControlStripConfigurationTopic))
                topic.RemoveControlStripType(DatabaseLinker.UriControlStripConfigurationTopic);

            #endregion

        }

        /// <summary>
        /// Remove control strip from given topic
        /// </summary>
        /// <param name="controlStripUri"></param>
        /// <param name="topic"></param>
        public static void RemoveControlStrip(Topic topic, string controlStripUri)
        {
            // Removal is attempted only when the topic carries the type. Any exception from the
            // removal is discarded, so the caller gets no signal whether it worked.
            if (topic.ContainsControlStripType(controlStripUri))
            {
                try
                {
                    topic.RemoveControlStripType(controlStripUri);
                }
                catch
                { }                
            }
        }

        /// <summary>
        /// Unregisters control strip with given control strip uri
        /// </summary>
        /// <param name="controlStripUri"></param>
        public static void UnregisterControlStrip(string controlStripUri)
        {
            // This goes through the static Component.application registry rather than an
            // instance's _registry. Any exception is discarded.
            try
            {
                Component.application.ControlStripTypeRegistry.UnRegisterControlStripType(controlStripUri);
            }
            catch
            { }            
        }

        /// <summary>
        /// Registers control strip with given control strip uri
        /// </summary>
        /// <param name="controlStripUri"></param>
        public static ControlStripType RegisterControlStrip(string controlStripUri)
        {
            // The result stays null if registration throws, so callers must check for null. If
            // registration succeeds but setting a property throws, the registered object is still
            // returned, only partly configured.
            ControlStripType controlStrip = null;

            try
            {
                // The icon path is the installation directory with the relative image path
                // appended. The last argument is false here, while Initialize passes true for each
                // of its six types.
                controlStrip = Component.application.ControlStripTypeRegistry.RegisterControlStripType(controlStripUri,
                                                  Component.application.GetPath(MmDirectory.mmDirectoryInstalled) +
                                                  DatabaseLinker.ImagePathControlStripRelation, false);


                controlStrip.FriendlyName = global::DatabaseLinker.Properties.Resources.ControlStripExporeRelationsToolTip;
                // Clicking a strip of this type opens a context menu instead of needing a separate
                // action.
                controlStrip.ShowContextMenuOnClick = true;
            }
            catch
            { }

            return controlStrip;
        }

        /// <summary>
        /// Adds control strip with specified control strip type uri to given topic
        /// </summary>
        /// <param name="topic"></param>
        /// <param name="controlStripUri"></param>
        public static void AddControlStrip(Topic topic, string controlStripUri)
        {
            // The guard keeps a topic from receiving the same strip type twice. Any exception from
            // adding is discarded.
            if (!topic.ContainsControlStripType(controlStripUri))
            {
                try
                {
                    topic.AddControlStripType(controlStripUri);
                }
                catch
                { }                
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Public implementation of Dispose pattern callable by consumers.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) does all the cleanup, so there is nothing left for finalization.
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// The disposed flag turns repeat calls into no-ops. With disposing false, only the flag is
        /// set and nothing is unregistered or released.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed && disposing)
            {

                #region Unregister control strip namespace

                // For each type, unregister by URI, release the held object through
                // Utility.Release, then null the field so no released reference remains. The six
                // types are handled in exactly the reverse of the order in which Initialize
                // registered them.
                this._registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripConfigurationTopic);
                Utility.Release(this._configurationTopicText);
                this._configurationTopicText = null;

                this._registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripConfigurationBasic);
                Utility.Release(this._configurationBasicProperty);
                this._configurationBasicProperty = null;

                this._registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripConfigurationTable);
                Utility.Release(this._configurationHiddenTable);
                this._configurationHiddenTable = null;

                this._registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripRelationPotential);
                Utility.Release(this._relationPotential);
                this._relationPotential = null;

                this._registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripRelationStrong);
                Utility.Release(this._relationStrong);
                this._relationStrong = null;

                this._registry.UnRegisterControlStripType(DatabaseLinker.UriControlStripRelationNone);
                Utility.Release(this._relationNone);
                this._relationNone = null;

                #endregion
                
                // The registry is released last because every unregister call above uses it.
                Utility.Release(this._registry);
                this._registry = null;
            }

            // The flag is set on both paths, so a later Dispose(true) will not run the cleanup
            // even if the first call passed false.
            disposed = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Registers six types in the order none, strong, potential, hidden table, hidden
        /// attribute, hidden topic text. Each icon path is the installation directory plus a
        /// relative image path, and each registration passes true. Each type then gets a tooltip
        /// from the resources as its FriendlyName. Nothing here catches exceptions, so a failure
        /// partway leaves the earlier types registered and propagates out of the constructor.
        /// </summary>
        private void Initialize()
        {
            //##############################################################
            // Control strip for no relation
            //##############################################################

            this._relationNone = this._registry.RegisterControlStripType(DatabaseLinker.UriControlStripRelationNone,
                                                 this._application.GetPath(MmDirectory.mmDirectoryInstalled) +
                                                 DatabaseLinker.ImagePathControlStripRelationNone, true);

            // The tooltip text comes from the project resources rather than a literal, and the
            // same is done for the other five types below.
            this._relationNone.FriendlyName =
                global::DatabaseLinker.Properties.Resources.ControlStripRelationNoneToolTip;

            //##############################################################
            // Control strip for strong relation
            //##############################################################

            this._relationStrong = this._registry.RegisterControlStripType(DatabaseLinker.UriControlStripRelationStrong,
                                                  this._application.GetPath(MmDirectory.mmDirectoryInstalled) +
                                                  DatabaseLinker.ImagePathControlStripRelationStrong, true);

            this._relationStrong.FriendlyName =
                global::DatabaseLinker.Properties.Resources.ControlStripRelationStrongToolTip;

            //##############################################################
            // Control strip for potential relation
            //##############################################################

            this._relationPotential = this._registry.RegisterControlStripType(DatabaseLinker.UriControlStripRelationPotential,
                                                  this._application.GetPath(MmDirectory.mmDirectoryInstalled) +
                                                  DatabaseLinker.ImagePathControlStripRelationPotential, true);


            this._relationPotential.FriendlyName =
                global::DatabaseLinker.Properties.Resources.ControlStripRelationPotentialToolTip;

            //##############################################################
            // Control strip for hidden tables
            //##############################################################

            this._configurationHiddenTable = this._registry.RegisterControlStripType(
                DatabaseLinker.UriControlStripConfigurationTable,
                this._application.GetPath(MmDirectory.mmDirectoryInstalled) +
                DatabaseLinker.ImagePathControlStripConfigurationHiddenTable, true);

            this._configurationHiddenTable.FriendlyName =
                global::DatabaseLinker.Properties.Resources.ControlStripConfigurationHiddenTableToolTip;

            //##############################################################
            // Control strip for hidden attributes
            //##############################################################

            this._configurationBasicProperty = this._registry.RegisterControlStripType(
                DatabaseLinker.UriControlStripConfigurationBasic,
                this._application.GetPath(MmDirectory.mmDirectoryInstalled) +
                DatabaseLinker.ImagePathControlStripConfigurationBasicProperty, true);

            this._configurationBasicProperty.FriendlyName =
                 global::DatabaseLinker.Properties.Resources.ControlStripConfigurationBasicPropertyToolTip;

            //##############################################################
            // Control strip for hidden topic text
            //##############################################################

            this._configurationTopicText = this._registry.RegisterControlStripType(
               DatabaseLinker.UriControlStripConfigurationTopic,
               this._application.GetPath(MmDirectory.mmDirectoryInstalled) +
               DatabaseLinker.ImagePathControlStripConfigurationTopicText, true);

            this._configurationTopicText.FriendlyName =
                 global::DatabaseLinker.Properties.Resources.ControlStripConfigurationTopicTextToolTip;
        }        

        #endregion

        #region Private Members

        /// <summary>
        /// Set once in the constructor; Initialize uses it to find the installation directory for
        /// the icon paths.
        /// </summary>
        readonly Application _application;

        /// <summary>
        /// Set to null after Dispose, so the instance cannot register or unregister anything after
        /// that.
        /// </summary>
        private ControlStripTypeRegistry _registry;

        // Control strip for no relation
        private ControlStripType _relationNone;

        // Control strip for strong relation
        private ControlStripType _relationStrong;

        // Control strip for potential relation
        private ControlStripType _relationPotential;

        // Control strip for hidden tables
        private ControlStripType _configurationHiddenTable;

        // Control strip for hidden attributes
        private ControlStripType _configurationBasicProperty;

        // Control strip for hidden topic text
        private ControlStripType _configurationTopicText;

        /// <summary>
        /// Guards Dispose so its cleanup runs at most once.
        /// </summary>
        private bool disposed = false;

        #endregion

    }
}
