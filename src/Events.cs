/*
 * Listens to the host application's document and object events and keeps each map's business types
 * and configuration maps in step with them. The constructor registers six subscriptions at once,
 * and each handler passes its source object to Utility.Release once it is done. Opening a
 * document, by either open event, runs BusinessType.AddBusinessType over every topic. Closing
 * disposes the document's entry in Component.configurationMaps and removes it from the list, while
 * saving either saves that map or clears it. Added or modified topics are handled one at a time,
 * and DisableEvents and EnableEvents switch only these two object-level subscriptions.
 */
using DatabaseLinker.Properties;

using Elnerex;
using Elnerex.MindManager.Interop;
using System;

namespace DatabaseLinker
{
    internal partial class Events : IDisposable
    {
        private readonly Application _application;
        /// <summary>
        /// Collection that every subscription is created from; Dispose releases it only after all
        /// six subscriptions are deleted.
        /// </summary>
        private Elnerex.MindManager.Interop.Events _events;

        /// <summary>
        /// Each subscription is kept in a field so Dispose can delete and release it, and so the
        /// object-level ones can be switched on and off.
        /// </summary>
        private Event _open;
        private Event _open_mjc;
        private Event _close;
        private Event _save;
        private Event _objectAdded;
        private Event _objectModified;

        /// <summary>
        /// Set on every call to Dispose(bool), so a second call does no cleanup.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Handlers are live as soon as the constructor returns, because Initialize registers them
        /// all.
        /// </summary>
        public Events(Application application)
        {
            _application = application;
            _events = _application.Events;
            Initialize();
        }

        /// <summary>
        /// Every subscription uses after timing, except close, which uses before timing.
        /// </summary>
        private void Initialize()
        {
            _open = AddEvent(MmEventFlag.mmEventFlagDocumentOpen, MmEventTime.mmEventTimeAfter, _open_Fire);
            _open_mjc = AddEvent(MmEventFlag.mmEventFlagDocumentOpenExternal, MmEventTime.mmEventTimeAfter, _open_mjc_Fire);
            _close = AddEvent(MmEventFlag.mmEventFlagDocumentClose, MmEventTime.mmEventTimeBefore, _close_Fire);
            _save = AddEvent(MmEventFlag.mmEventFlagDocumentSave, MmEventTime.mmEventTimeAfter, _save_Fire);
            _objectAdded = AddEvent(MmEventFlag.mmEventFlagObjectAdded, MmEventTime.mmEventTimeAfter, _objectAdded_Fire);
            _objectModified = AddEvent(MmEventFlag.mmEventFlagObjectModified, MmEventTime.mmEventTimeAfter, _objectModified_Fire);
        }

        /// <summary>
        /// Creates one subscription for the flag and timing, attaches the handler, and returns the
        /// Event so the caller can keep it.
        /// </summary>
        private Event AddEvent(MmEventFlag flag, MmEventTime time, EventFireHandler handler)
        {
            Event e = _events.Add(flag, time);
            e.Fire += handler;
            return e;
        }

        /// <summary>
        /// Cleanup runs only when disposing is true. Each Event is deleted and released before the
        /// collection it came from is released.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposed && disposing)
            {
                foreach (Event e in new Event[] { _open, _open_mjc, _close, _save, _objectAdded, _objectModified })
                {
                    e.Delete();
                    Utility.Release(e);
                }
                Utility.Release(_events);
            }
            disposed = true;
        }

        /// <summary>
        /// Only the object-added and object-modified subscriptions are switched off, so open, close
        /// and save keep firing.
        /// </summary>
        public void DisableEvents()
        {
            _objectModified.Enabled = false;
            _objectAdded.Enabled = false;
        }

        public void EnableEvents()
        {
            _objectModified.Enabled = true;
            _objectAdded.Enabled = true;
        }

        /// <summary>
        /// The range is indexed from 1 through Count. With three topics, i takes the values 1, 2
        /// and 3, and each item is cast to Topic, passed on, then released.
        /// </summary>
        private void AddBusinessTypes(Document document)
        {
            Range objects = document.Range(MmRange.mmRangeAllTopics, true);
            for (int i = 1; i <= objects.Count; i++)
            {
                Topic topic = objects[i] as Topic;
                BusinessType.AddBusinessType(topic);
                Utility.Release(topic);
            }
            Utility.Release(objects);
        }

        private void _open_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            AddBusinessTypes(pSource as Document);
            Utility.Release(pSource);
        }

        private void _open_mjc_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            AddBusinessTypes(pSource as Document);
            Utility.Release(pSource);
        }

        /// <summary>
        /// Uses the first map whose document Guid matches the closing document. The map is removed
        /// from the list only after the loop has exited with break, not while the list is being
        /// enumerated.
        /// </summary>
        private void _close_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            Document document = pSource as Document;
            ConfigurationMap configurationMapToRemove = null;
            foreach (ConfigurationMap configurationMap in Component.configurationMaps)
            {
                if (configurationMap.Document.Guid == document.Guid)
                {
                    configurationMapToRemove = configurationMap;
                    configurationMap.Dispose();
                    break;
                }
            }
            if (configurationMapToRemove != null)
            {
                Component.configurationMaps.Remove(configurationMapToRemove);
            }
            Utility.Release(pSource);
        }

        /// <summary>
        /// Uses the first map whose document Guid matches the saved document. The connection is
        /// looked up from the document's connection URI attribute, and a missing connection only
        /// shows a warning without saving.
        /// </summary>
        private void _save_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            Document document = pSource as Document;
            foreach (ConfigurationMap configurationMap in Component.configurationMaps)
            {
                if (configurationMap.Document.Guid == document.Guid)
                {
                    Connection connection = Connection.GetConnection(document.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeConnectionUri));
                    if (connection != null)
                    {
                        // The expected path is the user folder, the connection folder, then the
                        // connection URI with its leading connection prefix and dot removed, plus
                        // the configuration map extension. A save only counts when the document's
                        // full name is this path; letter case is ignored, as in Windows paths.
                        string expectedFileName = Utility.UserDir + DatabaseLinker.FolderConnection + @"\" + connection.uri.Replace(DatabaseLinker.UriConnection + ".", string.Empty) + DatabaseLinker.ExtensionConfigurationMap;
                        if (string.Equals(expectedFileName, document.FullName, StringComparison.OrdinalIgnoreCase))
                        {
                            configurationMap.SaveConfigurationMap();
                        }
                        else
                        {
                            // A save to any other path hides the map's document bar, removes its
                            // information and tells the user, so nothing is saved there.
                            configurationMap.HideDocumentBar();
                            configurationMap.RemoveAllInformation();
                            Utility.ShowInformation(Resources.ErrorSaveConfigurationLocation);
                        }
                    }
                    else
                    {
                        Utility.ShowWarning(Resources.ErrorSaveConfigurationConnection);
                    }
                    break;
                }
            }
            Utility.Release(pSource);
        }

        /// <summary>
        /// Objects that are not topics are skipped and only released.
        /// </summary>
        private void _objectAdded_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            DocumentObject documentObject = pSource as DocumentObject;
            if (documentObject != null && documentObject.Type == MmDocumentObjectType.mmDocumentObjectTopic)
            {
                BusinessType.AddBusinessType((Topic)documentObject);
            }
            Utility.Release(pSource);
        }

        /// <summary>
        /// Acts only on topics that carry the namespace and the business type attribute and whose
        /// document is external.
        /// </summary>
        private void _objectModified_Fire(int eventFlag, MmEventTime time, object pSource, ref object pExtra)
        {
            DocumentObject documentObject = pSource as DocumentObject;
            if (documentObject != null && documentObject.Type == MmDocumentObjectType.mmDocumentObjectTopic)
            {
                Topic topic = (Topic)documentObject;
                if (topic.ContainsAttributesNamespace(DatabaseLinker.Uri))
                {
                    if (Utility.HasAttribute(topic, DatabaseLinker.AttributeBusinessTypeUri) && topic.Document.ExternalDocument.IsExternal)
                    {
                        // The URI is read before either branch deletes the attributes, so
                        // RemoveControlStrip still receives it.
                        string uri = topic.GetAttributes(DatabaseLinker.Uri).GetAttributeValue(DatabaseLinker.AttributeBusinessTypeUri);
                        // The two checks are independent, so both can run. With no custom
                        // properties, the type URI is cleared and the strips and attributes are
                        // removed again.
                        if (topic.BusinessTopic.BusinessTypeUri == string.Empty)
                        {
                            ControlStrips.RemoveAllControlStrips(topic);
                            ControlStrips.RemoveControlStrip(topic, uri);
                            topic.get_Attributes(DatabaseLinker.Uri).DeleteAll();
                        }
                        if (topic.DataContainer.CustomProperties.CustomPropertyCollection.Count == 0)
                        {
                            topic.BusinessTopic.BusinessTypeUri = string.Empty;
                            ControlStrips.RemoveAllControlStrips(topic);
                            ControlStrips.RemoveControlStrip(topic, uri);
                            topic.get_Attributes(DatabaseLinker.Uri).DeleteAll();
                        }
                        // Runs on every topic that passed the checks above, whether or not
                        // anything was removed.
                        BusinessType.AddBusinessType(topic);
                    }
                }
            }
            Utility.Release(pSource);
        }

        /// <summary>
        /// Cleans up through Dispose(true), then tells the garbage collector not to finalize this
        /// object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
